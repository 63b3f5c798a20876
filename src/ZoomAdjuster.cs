/*
 * Sets the main camera's orthographic size from the configured aspect ratio closest to the
 * screen's. Both ratios are taken as long side over short side, so portrait and landscape match
 * the same entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoomAdjuster : MonoBehaviour
{

    [SerializeField]
    private List<Vector2> aspectRatios;
    [SerializeField]
    private List<float> cameraZooms;


    void Start()
    {
        this.AdjustZoom();
    }
	
	void Update ()
    {
    }

    private void AdjustZoom()
    {
        int bestAspecRatioIndex = -1;
        float bestAspectRatioError = 100f;

        // The multiplication by 1f turns the integer maximum into a float, so the division is not
        // truncated. A 1920x1080 screen gives 1.778 in either orientation.
        float aspectRatio = Mathf.Max(Screen.width, Screen.height) * 1f/ Mathf.Min(Screen.width, Screen.height) * 1f;

        for(int i = 0; i < this.aspectRatios.Count; i ++)
        {
            float currentAspectRatio = Mathf.Max(this.aspectRatios[i].x, this.aspectRatios[i].y) / Mathf.Min(this.aspectRatios[i].x, this.aspectRatios[i].y);

            // A strict comparison keeps the earlier entry on a tie. For 1.778, the entry (16,9)
            // with error 0 beats (4,3) with error 0.444.
            if (Mathf.Abs(aspectRatio - currentAspectRatio) < bestAspectRatioError)
            {
                bestAspectRatioError = Mathf.Abs(aspectRatio - currentAspectRatio);
                bestAspecRatioIndex = i;
            }
        }

        // `cameraZooms` is parallel to `aspectRatios`, so it must have an entry at every index
        // that can be chosen.
        Camera.main.orthographicSize = this.cameraZooms[bestAspecRatioIndex];
    }
}
