/*
 * Moves cubeA and cubeB by (-2, 2, 0) relative to their start over one second and back, endlessly;
 * cubeB uses a generic getter/setter tween.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {
    public Transform cubeA, cubeB;

    void Start() {
        // 初始化设置
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // 基本动画
        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
              .SetRelative()
              .SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
                .SetRelative()
                .SetLoops(-1, LoopType.Yoyo);
    }
}
