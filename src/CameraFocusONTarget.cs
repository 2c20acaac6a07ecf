/*
 * Turns this object toward a target over time, restarting the turn on each FocusOn call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFocusONTarget : MonoBehaviour
{
    public void FocusOn(GameObject target, float centralize)
    {
        StopAllCoroutines();
        StartCoroutine(Focus(target, centralize));
    }

    IEnumerator Focus(GameObject target, float centralize)
    {
        float duration = 3f;
        float speed = 10f;
        float time = 0;
        Quaternion targetRotation = Quaternion.LookRotation(target.transform.position - transform.position);
        while (time < duration)
        {
            targetRotation = Quaternion.LookRotation(target.transform.position - transform.position);
            time += Time.deltaTime;
            if (Quaternion.Angle(transform.rotation, targetRotation) > centralize)
            {
                // The blend factor is elapsed time over speed, e.g. 0.05 after 0.5 s, so the turn
                // speeds up the longer it stays off target.
                float t = Mathf.Clamp01(time / speed);
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, t);
            }
            else
            {
                // Within the centralize angle the timer resets and isRotate is cleared, so the
                // loop keeps tracking and ends only after 3 s continuously off-angle.
                time = 0;
                Game_Mgr.isRotate = false;
            }
            yield return null;
        }
    }
}
