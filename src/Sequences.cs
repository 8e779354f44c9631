/*
 * Raises and rotates target, then shrinks its Y scale, while a relative X move runs from zero for
 * the sequence's 2-second length; this plays four yoyo loops.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour {
    public Transform target;
    
    void Start() {
        // 创建序列
        Sequence seq = DOTween.Sequence();
        
        // 添加动画到序列
        seq.Append(target.DOMoveY(2, 1))  // 上浮
           .Join(target.DORotate(new Vector3(0, 135, 0), 1))  // 同时旋转
           .Append(target.DOScaleY(0.2f, 1))  // 缩放
           .Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative())  // 插入动画
           .SetLoops(4, LoopType.Yoyo);  // 循环
    }
}
