/*
 * Runs a missile enemy's attack loop. It waits until the enemy reaches its spot, charges for three
 * seconds, fires one Missile at the player, waits until that missile is destroyed, then charges
 * again. TargetParent's countdown sprite shows the state: green to red while charging, yellow
 * while a missile flies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootMissile : MonoBehaviour
{
    TargetParent targetParent;
    float Speed = 0.2f;

    GameObject Player = null;
    void OnEnable()
    {
        targetParent = GetComponent<TargetParent>();
    }
    public void StartMissileAttack(GameObject player)
    {
        Player = player;
        StartCoroutine(LaunchMissile());
    }
    IEnumerator LaunchMissile()
    {
        Debug.Log("Missile!");

        // TargetMove sets isinPosition when a move finishes; if the enemy never moves, the attack
        // never starts.
        while (!targetParent.isinPosition)
        {
            yield return null;
        }
        GetComponent<TargetAniController>().Aim();
        ChargingGauge();

    }
    IEnumerator ie;
    public void ChargingGauge()
    {
        // Stopping the earlier run keeps a single charging loop alive.
        if (ie != null)
        {
            StopCoroutine(ie);
        }
        ie = Charging();
        StartCoroutine(ie);
    }
    IEnumerator Charging()
    {
        targetParent.countdownUI_sprite.color = Color.green;
        float time = 0f;
        while(time <= 3f)
        {
            time += Time.deltaTime;
            // At time 1.5 the colour is halfway between green and red.
            targetParent.countdownUI_sprite.color = Color.Lerp(Color.green, Color.red, time / 3);
            yield return null;
        }
        targetParent.countdownUI_sprite.color = Color.red;
        GameObject missile = Instantiate(Game_Mgr.Missile);
        missile.transform.position = this.transform.position + new Vector3(0,0.5f,0);
        missile.GetComponent<Missile>().Launch(Player);

        GetComponent<TargetAniController>().Shoot();
        targetParent.countdownUI_sprite.color = Color.yellow;
        // A destroyed Unity object compares equal to null, so this waits until Missile's hit
        // handler destroys it.
        while (missile != null)
        {
            yield return null;
        }

        targetParent.countdownUI_sprite.color = Color.green;
        yield return new WaitForSecondsRealtime(0.3f);
        ChargingGauge();

    }
}
