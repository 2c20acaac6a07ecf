/*
 * Swings a door between two local Euler poses set in the inspector. Each call stops any running
 * swing before starting the new one, so open and close never overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarDoorOpen : MonoBehaviour
{
    public Vector3 open;
    public Vector3 close;

    public void Open()
    {
        StopAllCoroutines();
        StartCoroutine(IE_Open());
    }

    
    public void Close()
    {
        StopAllCoroutines();
        StartCoroutine(IE_Close());
    }

    IEnumerator IE_Open()
    {
        Quaternion _open = Quaternion.Euler(open.x, open.y, open.z);
        // Steps at 100 degrees per second until within 1 degree, then snaps exactly onto the open
        // pose.
        while (Quaternion.Angle(transform.localRotation, _open) > 1f)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, _open, 100f * Time.deltaTime);
            yield return null;
        }
        transform.localRotation = _open;
    }

    IEnumerator IE_Close()
    {
        Quaternion _close = Quaternion.Euler(close.x, close.y, close.z);
        while (Quaternion.Angle(transform.localRotation, _close) > 1f)
        {
            // Closing turns twice as fast as opening, at 200 degrees per second.
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, _close, 200f * Time.deltaTime);
            yield return null;
        }
        transform.localRotation = _close;
    }
}
