/*
 * Forces a 960x540 fullscreen resolution and, one frame later, fits the camera to the real screen
 * aspect. In scene 0, the camera is enabled after a short delay.
 */
using UnityEngine;
using System.Collections;
using MyConst;

public class UIScaling : MonoBehaviour {

    public bool is3D;

	private float fov;

	private int _width;
    private int _height;

	void Awake(){
    }

    IEnumerator Start()
    {
        Screen.SetResolution(960, 540, true);
        yield return null;
        if (is3D)
        {
            fov = camera.fieldOfView;
            // Example: at 1024x768, 768/540*960 = 1365.3, and divided by 1024 that gives 1.333.
            // The factor is then 0.75, and the field of view is multiplied by 1.25. At 1280x720
            // the factor is 1, so the field of view is unchanged.
            float factor = 1.0f / (((float)Screen.height / 540.0f * 960.0f) / (float)Screen.width);
            camera.fieldOfView = fov * (1 + (1 - factor));
        }
        else
        {
            camera.orthographicSize = ((float)Screen.height / 540.0f * 960.0f) / (float)Screen.width;
        }

        if (Application.loadedLevel == 0)
        {
            StartCoroutine(Camera_On());
        }
    }
    IEnumerator Camera_On()
    {
        if (Screen.currentResolution.width != 960)
        {
            if (Screen.currentResolution.height != 540)
            {
                Screen.SetResolution(960, 540, true);
            }
        }

        yield return new WaitForSeconds(0.2f);
        gameObject.camera.enabled = true;
    }
}
