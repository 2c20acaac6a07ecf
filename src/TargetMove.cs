/*
 * Slides a target in a straight line to a point a given distance away, along its own rotated axes.
 * StartMove marks TargetParent.isinPosition when the enemy arrives. h_StartMove walks forward and
 * crouches instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetMove : MonoBehaviour
{
    public void StartMove(Vector3 dir, float distance, float  speed)
    {
        StartCoroutine(IETargetMove(transform.rotation * dir, distance, speed));
    }
    IEnumerator IETargetMove(Vector3 dir, float distance, float  speed)
    {
        // For example, distance 4 at speed 2 arrives in about 2 seconds.
        Vector3 Pos = transform.position + dir*distance;
        while (Vector3.Distance(transform.position,Pos) >= 0.1f) {
            
            transform.position = Vector3.MoveTowards(transform.position, Pos, speed*Time.deltaTime);
            yield return null;
        }
        // The flag is set just before the snap to the exact point; a move halted by
        // TargetParent.TargetHit never sets it.
        GetComponent<TargetParent>().isinPosition = true;
        transform.position = Pos;
    }

    public void h_StartMove(float distance, float speed)
    {
        StartCoroutine(h_IETargetMove(transform.rotation * Vector3.forward, distance, speed));
    }
    IEnumerator h_IETargetMove(Vector3 dir, float distance, float speed)
    {
        Vector3 Pos = transform.position + dir * distance;
        while (Vector3.Distance(transform.position, Pos) >= 0.1f)
        {

            transform.position = Vector3.MoveTowards(transform.position, Pos, speed * Time.deltaTime);
            yield return null;
        }
        GetComponent<TargetAniController>().Crouch();
        transform.position = Pos;
    }
}
