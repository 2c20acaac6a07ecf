/*
 * Drives a shooting target. Once its TargetParent reports it is in position, it aims and then
 * repeats a charge-and-shoot cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunShot : MonoBehaviour
{
    private TargetParent targetParent;
    private GameObject Player;
    private IEnumerator ie;

    private void OnEnable()
    {
        targetParent = GetComponent<TargetParent>();
    }

    public void StartGunshot(GameObject player)
    {
        Player = player;
        
        StartCoroutine(Gunshots());
    }

    IEnumerator Gunshots()
    {
        Debug.Log("Gun!");

        // Waits one frame at a time until isinPosition becomes true.
        while (!targetParent.isinPosition)
        {
            yield return null;

        }
        GetComponent<TargetAniController>().Aim();
        ChargingGauge();

    }


    public void ChargingGauge()
    {
        // Stopping the previous cycle first keeps only one Charging coroutine alive.
        if (ie != null)
            StopCoroutine(ie);
        ie = Charging();
        StartCoroutine(ie);
    }
    IEnumerator Charging()
    {
        targetParent.countdownUI_sprite.color = Color.green;
        float time = 0.0f;
        while (time <= 0.5f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        GetComponent<TargetAniController>().Shoot();
        // About 0.5 s of scaled charge, one shot, then 0.5 s of real time before the cycle
        // restarts. At normal time scale this gives about one shot per second.
        yield return new WaitForSecondsRealtime(0.5f);
        ChargingGauge();
    }
}
