/*
 * Sizes and offsets the orthographic camera once in Awake, using the screen's height-to-width
 * ratio clamped to the configured range.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour
{
    private Camera _camera;

    private float currentRatio;

    private float originalRatio = CommonConfig.ORIGINAL_RATIO;
    private float clipRatio = CommonConfig.CLIP_RATIO;

    void Awake()
	{
		currentRatio = (float)Screen.height / (float)Screen.width;
        
		if (currentRatio > originalRatio)
		{
			currentRatio = originalRatio;
		}
		else if (currentRatio < clipRatio)
		{
			currentRatio = clipRatio;
		}

        // Worked example: with ratio 1.5, yCoefficient = 0.135*1.5+0.82 = 1.0225 and yPos =
        // 0.2025-0.24 = -0.0375, so the viewport shifts slightly down.
        float yCoefficient = 0.135f * currentRatio + 0.82f;
        float yPos = 0.135f * currentRatio - 0.24f;

        float size = yCoefficient * (1.075f * GamePlay.size + 0.375f);
        _camera = GetComponent<Camera>();
        _camera.rect = new Rect(0, yPos, 1, 1);
        _camera.orthographicSize = size;
    }
}
