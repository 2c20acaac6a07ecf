/*
 * Moves the Charactor object through a list of local positions, one point per call, and can reset
 * it to a stored starting pose or tip it over under gravity. MovingCam starts a coroutine toward
 * the next point and advances a shared index. The coroutine clears Game_Mgr.isMoving when it
 * arrives. CameraPosReset rewinds the index, and Death and resetCamSet switch the Rigidbody
 * between falling and held upright.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CameraMove : MonoBehaviour
{
    [Header("캐릭터의 이동 포인트들")]
    public Vector3[] charactor_pos;
    public Vector3 originPos;
    public Vector3 originAngle;
    /// <summary>
    /// Index of the charactor_pos entry that the next MovingCam call heads for. CameraPosReset sets
    /// it back to 0.
    /// </summary>
    private int camera_pos_num;

    [SerializeField] public GameObject Charactor;

    public void CameraPosReset()
    {
        camera_pos_num = 0;
        Charactor.transform.localPosition = originPos;
        Charactor.transform.localEulerAngles = originAngle;
        StopAllCoroutines();
    }
    public void MovingCam(float moveSpeed)
    {
        Game_Mgr.isMoving = true;
        // Stopping first keeps only one move running, so an unfinished move is dropped and the new
        // target is approached from wherever the object is now.
        StopAllCoroutines();
            StartCoroutine(Moving_Cam(camera_pos_num, moveSpeed));
            // The coroutine got the index before this increment, so successive calls target
            // entries 0, 1, 2 and so on.
            camera_pos_num++;
    }
    IEnumerator Moving_Cam(int camera_pos_num, float moveSpeed)
    {
        while (true)
        {
            Charactor.transform.localPosition = Vector3.MoveTowards(Charactor.transform.localPosition, charactor_pos[camera_pos_num], moveSpeed * Time.deltaTime);

            // Arriving within 0.1 units ends the loop, so the object can stop slightly short of
            // the exact point.
            if (Vector3.Distance(Charactor.transform.localPosition, charactor_pos[camera_pos_num]) <= 0.1f)
                break;
            else
                yield return null;
        }
        Game_Mgr.isMoving = false;
    }

    public void Death()
    {
        Rigidbody rig = Charactor.GetComponent<Rigidbody>();

        Charactor.transform.eulerAngles = new Vector3(Charactor.transform.eulerAngles.x, Charactor.transform.eulerAngles.y, 30.0f);
        rig.useGravity = true;
        rig.freezeRotation = false;
    }

    public void resetCamSet()
    {
        Rigidbody rig = Charactor.GetComponent<Rigidbody>();

        rig.useGravity = false;
        rig.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        Charactor.transform.eulerAngles = new Vector3(0,0,0);
    }

}
