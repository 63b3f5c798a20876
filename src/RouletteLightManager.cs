/*
 * Drives a set of light Animators in one of three patterns. DisplayLightMode stores the mode,
 * stops any running pattern and restarts the LightShow coroutine, which reads the mode once.
 * Static fires TurnOn on every lamp with AutoTurnOff false and then ends. The two animated modes
 * set AutoTurnOff true and fire TurnOn triggers in an endless timed loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RouletteLightManager : MonoBehaviour
{
    [SerializeField]
    private Animator[] _lightsAnimators;

    public enum LightMode
    {
        Static,
        RotateClockwise,
        ParallelBlinking
    }

    private LightMode _currentLightMode;

    // Use this for initialization
    void Start()
    {
        // The wheel starts in the rotating pattern.
        DisplayLightMode(LightMode.RotateClockwise);
    }

    IEnumerator LightShow()
    {
        if(_currentLightMode == LightMode.Static)
        {
            for (int i = 0; i < _lightsAnimators.Length; i++)
            {
                _lightsAnimators[i].SetBool("AutoTurnOff", false);
                _lightsAnimators[i].SetTrigger("TurnOn");
            }
        }
        else if(_currentLightMode == LightMode.RotateClockwise)
        {
            for (int i = 0; i < _lightsAnimators.Length; i++)
            {
                _lightsAnimators[i].SetBool("AutoTurnOff", true);                
            }

            int lightIndex = 0;
            while (true)
            {
                yield return new WaitForSeconds(0.25f);
                // The index wraps over the array, so with 8 lights the step at index 8 lights lamp
                // 0 again.
                _lightsAnimators[lightIndex % _lightsAnimators.Length].SetTrigger("TurnOn");


                lightIndex++;
            }
        }
        else if(_currentLightMode == LightMode.ParallelBlinking)
        {
            for (int i = 0; i < _lightsAnimators.Length; i++)
            {
                _lightsAnimators[i].SetBool("AutoTurnOff", true);
            }
            
            while (true)
            {
                yield return new WaitForSeconds(0.75f);
                for(int j = 0; j < _lightsAnimators.Length; j++)
                {
                    _lightsAnimators[j].SetTrigger("TurnOn");
                }
            }
        }
    }

    public void DisplayLightMode(LightMode pLightMode)
    {
        _currentLightMode = pLightMode;

        // Stops every coroutine on this component first, so only one pattern loop runs at a time.
        StopAllCoroutines();
        StartCoroutine(LightShow());
    }
}
