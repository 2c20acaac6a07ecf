/*
 * While the game is in the page-3 state, makes this object trail the target. Every
 * Game_Mgr.latency_sec it records the target's rotation and a point 0.5 units in front of it, and
 * each fixed step applies the oldest record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayHitbox : MonoBehaviour
{

    [SerializeField] public GameObject target;

    Queue<Vector3> target_pos = new Queue<Vector3>();
    Queue<Quaternion> target_rot = new Queue<Quaternion>();

    Vector3 temp = new Vector3(0, 0, 0);

    float time = 0;

    private void FixedUpdate()
    {
        if (Game_Mgr.eNowGameState == Game_Mgr.GAMESTATE.GAMESTATE_PAGE3)
        {
            time = time + Time.deltaTime;
            if (time >= Game_Mgr.latency_sec)
            {

                target_rot.Enqueue(target.transform.rotation);
                temp = target.transform.position;
                temp = temp + (target.transform.forward * 0.5f);
                target_pos.Enqueue(temp);
                time = 0;

            }
            // Both queues are filled and emptied together, so each position stays paired with its
            // rotation.
            if (target_pos.Count > 0)
            {
                transform.position = target_pos.Dequeue();
                transform.rotation = target_rot.Dequeue();
            }
        }
       

    }
}
