/*
 * Sets the main camera's orthographic size once, on Start, from a table of exact Screen.width and
 * Screen.height pairs; any unlisted size, including landscape, keeps the size set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasAdptiveCom : MonoBehaviour
{
    private CanvasScaler scaler;
    private Camera mainCamera;

    private void Awake()
    {
        scaler = transform.GetComponent<CanvasScaler>();
        mainCamera = Camera.main;
    }

    private void Start()
    {
        ResetScaler();
    }

    private void ResetScaler()
    {
        int width = Screen.width;
        int height = Screen.height;

        // 720x1280, 750x1366 and 1080x1920 keep the default camera size.
        if (width == 720 && (height == 1344 || height == 1384 || height == 1396))
        {
            SetCamera(6f);
        }
        else if (width == 720 && height == 1520)
        {
            SetCamera(6.3f);
        }
        else if (width == 1080 && height == 2160)
        {
            SetCamera(6f);
        }
        else if (width == 1080 && (height == 2248 || height == 2316))
        {
            SetCamera(6.3f);
        }
        else if (width == 1080 && height == 2280)
        {
            SetCamera(6f);
        }
        else if (width == 1125 && height == 2436)
        {
            SetCamera(6.3f);
        }
        else if (width == 1440 && height == 2560)
        {
            // Orthographic size is half the visible height in world units, so 5.2 shows the least
            // height, while 6.3 shows more on the tallest listed screens such as 1125x2436.
            SetCamera(5.2f);
        }
        else if (width == 1440 && height == 2880)
        {
            SetCamera(6f);
        }
    }

    private void SetCamera(float value)
    {
        Camera.main.orthographicSize = value;
    }
}
