/*
 * Shows the frame rate on a TextMesh every updateInterval seconds. It displays the latest
 * interval's rate and the average of all intervals so far, colored red, yellow or green.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    private float accum = 0f;
    private int frames = 0;
    private float timeleft = 0f;
    private float sum = 0f;
    private float count = 0f;

    public TextMesh _text;

    public float updateInterval = 0.5f;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {

        timeleft -= Time.deltaTime;
        // Adds each frame's instantaneous rate, scaled by timeScale. For example, 30 frames of
        // 1/60 s at timeScale 1 sum to 1800, which gives 60 FPS below.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            sum += fps;
            count++;

            var avgFPS = sum / count;

            string format = System.String.Format("FPS: {0:F2}, AVG: {1:F2}", fps, avgFPS);
            _text.text = format;

            // Under 10 shows red, 10 to under 30 shows yellow, and 30 and up shows green.
            if (fps < 10)
            {
                _text.GetComponent<Renderer>().material.color = Color.red;
            }
            else if (fps < 30)
            {
                _text.GetComponent<Renderer>().material.color = Color.yellow;
            }
            else
            {
                _text.GetComponent<Renderer>().material.color = Color.green;
            }

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
