/*
 * Spawns one target at this generator's pose and sets it moving. GenerateTarget instantiates the
 * prefab that type selects from Game_Mgr. It hands enemies the camera-focus object as the player
 * they attack and face, and aims the camera at the new target. TargetMove then starts the target's
 * motion along direct, measured in the generator's local axes.
 */
using UnityEngine;

public class TargetGenerator : MonoBehaviour
{
    [Header("표적이 생성되고 이동할 방향")]
    public  Direct direct;
    [Header("표적이 생성되고 이동할 거리")]
    public float distance;

    [Header("속도")]
    public float speed;
    [Header("생성할 표적 종류")]
    public Type type;

    public void GenerateTarget(CameraFocusONTarget CameraFocusONTarget = null, float centralize = 10f)
    {
        // isRotate is cleared below only when no focus component is given.
        Game_Mgr.isRotate = true;
        // Every case sets the target; the type look reuses the generator itself as the focus point.
        GameObject target = null;
        switch (type)
        {
            // The enemy cases read CameraFocusONTarget.gameObject, so they need a non-null focus
            // component; only hostage, hostage_1 and look can run with the default null.
            case Type.enemy_1:
                target = Instantiate(Game_Mgr.Enemy_1);
                target.GetComponent<GunShot>().StartGunshot(CameraFocusONTarget.gameObject);
                target.GetComponent<TargetParent>().StartCountDown(CameraFocusONTarget.gameObject);
                break;
            case Type.enemy_2:
                target = Instantiate(Game_Mgr.Enemy_2);
                target.GetComponent<ShootMissile>().StartMissileAttack(CameraFocusONTarget.gameObject);
                target.GetComponent<TargetParent>().StartCountDown(CameraFocusONTarget.gameObject);
                break;
            case Type.enemy_3:
                target = Instantiate(Game_Mgr.Enemy_3);
                target.GetComponent<TargetParent>().StartCountDown(CameraFocusONTarget.gameObject);
                break;
            case Type.hostage:
                target = Instantiate(Game_Mgr.Hostage);
                break;
            case Type.hostage_1:
                target = Instantiate(Game_Mgr.Hostage_1);
                break;
            case Type.look:
                target = this.gameObject;
                break;
        }

        // Copying rotation matters: TargetMove turns its local direction by the target's rotation,
        // so movement follows the generator's orientation.
        target.transform.position = this.transform.position;
        target.transform.rotation = this.transform.rotation;

        if(CameraFocusONTarget != null) {
            CameraFocusONTarget.FocusOn(target, centralize);
        }
        else {
            
            Game_Mgr.isRotate = false;
        }

        TargetMove(target);

    }


    void TargetMove(GameObject target)
    {
        // Only hostage takes the forward walk that ends in a crouch; hostage_1 goes through the
        // direct switch like the enemies.
        if (type == Type.hostage)
        {
            target.GetComponent<TargetMove>().h_StartMove(distance, speed);
            SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_HELP);
        }
        else
        {
            // With Direct.none no case runs, so the target stays put and TargetParent.isinPosition
            // stays false. For look, the object that moves is the generator itself.
            switch (direct)
            {
                case Direct.foward:
                    target.GetComponent<TargetAniController>().SetDir(0);
                    target.GetComponent<TargetMove>().StartMove(Vector3.forward, distance, speed);
                    break;
                case Direct.back:
                    target.GetComponent<TargetAniController>().SetDir(0);
                    target.GetComponent<TargetMove>().StartMove(Vector3.back, distance, speed);
                    break;
                case Direct.left:
                    target.GetComponent<TargetAniController>().SetDir(2);
                    target.GetComponent<TargetMove>().StartMove(Vector3.left, distance, speed);
                    break;
                case Direct.right:
                    target.GetComponent<TargetAniController>().SetDir(1);
                    target.GetComponent<TargetMove>().StartMove(Vector3.right, distance, speed);
                    break;
                case Direct.rise:
                    // Rise ignores distance and speed: it drops the target 1 unit, then raises it
                    // 1 unit at 3 units per second, which takes about a third of a second.
                    target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y - 1f, target.transform.position.z);
                    target.GetComponent<TargetMove>().StartMove(Vector3.up, 1f, 3f);
                    break;
            }
        }
        
    }


    public enum Type
    {
        enemy_1,
        enemy_2,
        enemy_3,
        hostage,
        hostage_1,
        look
    }
    public enum Direct
    {
        /// <summary>
        /// none comes first, so a generator whose direct is left at its default does not move its
        /// target.
        /// </summary>
        none,
        foward,
        back,
        left,
        right,
        rise
    }

}
