/*
 * Forwards a ray hit to its TargetParent, using this object's name, not HitScore, as the score
 * key.
 */
using UnityEngine;

public class TargetChild : MonoBehaviour
{

    [SerializeField]
    public TargetParent TargetParent;
    public string HitScore;
    void Awake()
    {
    }
    public void TargetHit(GameObject TargetObj,RaycastHit Hit_obj)
    {
        TargetParent.TargetHit(name, TargetObj, Hit_obj);

    }
}
