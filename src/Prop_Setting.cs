/*
 * Records the world position and Euler angles of each prop in propArr, then later restores them.
 * On restore, props with "Glass" in the name become kinematic again and props with "Ball" in the
 * name have their velocity and angular velocity zeroed.
 */
using UnityEngine;


public class Prop_Setting : MonoBehaviour
{
    [SerializeField] private GameObject[] propArr;

    private Vector3[] propPos;

    private Vector3[] propAngle;

    public void SavePropsPos_Angle()
    {
        try
        {
            // Both arrays are rebuilt on every save and sized to propArr, so each save replaces
            // the previous snapshot.
            propPos = new Vector3[propArr.Length];
            propAngle = new Vector3[propArr.Length];
            for (int i = 0; i < propArr.Length; i++)
            {
                propPos[i] = propArr[i].transform.position;
                propAngle[i] = propArr[i].transform.eulerAngles;
            }
        }
        catch
        {
            Debug.LogError("PropSave Fail");
        }
    }

    public void LoadPropsPos_Angle()
    {
        try
        {
            // Loading before any save leaves propPos null, so the first access throws and only
            // "PropLoad Fail" is logged. After an exception, props before the failing index keep
            // their restored values.
            for (int i = 0; i < propArr.Length; i++)
            {
                propArr[i].transform.position = propPos[i];
                propArr[i].transform.eulerAngles = propAngle[i];

                if (propArr[i].name.Contains("Glass"))
                    propArr[i].GetComponent<Rigidbody>().isKinematic = true;
                else if (propArr[i].name.Contains("Ball"))
                {
                    propArr[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
                    propArr[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                }
            }
        }
        catch
        {
            Debug.LogError("PropLoad Fail");
        }
    }

}
