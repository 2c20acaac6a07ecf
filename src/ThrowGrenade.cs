/*
 * A MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class ThrowGrenade : MonoBehaviour {
	#region Monobehaviour Callbacks
	void Start() {
	}

	void Update() {
	}
	#endregion
}
