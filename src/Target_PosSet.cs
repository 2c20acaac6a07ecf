/*
 * Moves the object to a random one of its listed local positions.
 */
using UnityEngine;
using System.Linq;

public class Target_PosSet : MonoBehaviour {
    [Header("로컬위치 기준이다.")]
    public Vector3[] pos;

    public void PosSet() => transform.localPosition = pos[UnityEngine.Random.Range(0, pos.Count())];
}
