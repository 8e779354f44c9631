using UnityEngine;

public class CameraUtils : MonoBehaviour {

    // 相机最大高度，即设置完全缩小后的屏幕高度。
    public float maxPixelHeight = 214;

    // 大部分Unity资源是以每单位为基础，原版Unity图像编辑器中的默认设置是100。
    public float pixelToUnit = 100;

    // PPU（Pixels Per Unit）表示单位像素数，如果资源设置中的值小于100，则应将该变量按比例放大到大于100。
    public float PPU = 10;

    private void Awake() {
        UpdateCamera();
    }

    private void Update() {
        UpdateCamera();
    }

    /// <summary>
    /// The camera shows maxPixelHeight pixels at PPU pixels per unit; 10.7 with the defaults.
    /// </summary>
    private void UpdateCamera() {
        // 根据目标屏幕高度及期望比例计算相机尺寸。
        float orthoSize = maxPixelHeight / PPU * 0.5f;
        Camera.main.orthographicSize = orthoSize;
    }
}
