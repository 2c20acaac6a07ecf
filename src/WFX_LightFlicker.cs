/*
 * Toggles the attached Light on and off in a loop, waiting about time seconds between toggles by
 * counting down frame time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
    public float time = 0.05f;

    private float timer;

    void Start()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
            do
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            while (timer > 0);
            // The timer is reset rather than carried over, so each interval lasts at least time
            // and rounds up to whole frames.
            timer = time;
        }
    }
}
