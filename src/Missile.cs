/*
 * Homes a spawned projectile onto a player object and applies a hit when it touches the object
 * named Charactor. Launch stores the target and starts a coroutine that turns and moves the
 * projectile toward it every frame. That coroutine ends only when the hit handler destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Missile : MonoBehaviour
{
    float Speed = 12f;
    GameObject Player;
    private void OnTriggerEnter(Collider other) {
        if(other.transform.name == "Charactor") {
            other.GetComponent<ShakeHead>().StartShaking();
            other.GetComponent<GetDamage>().GetDamaged();
            // Any exception from the sound call is discarded, so the destroy below still runs.
            try
            {
                SoundMgr.Instance.Play_Eftsound2(SoundMgr.eEFT_SOUND2.eEFT_SOUND_EXPLOSION);
            }
            catch
            {

            }
            Destroy(this.gameObject);
            Debug.Log("hit");
        }
    }
    public void Launch(GameObject _player) {
        Player = _player;
        StartCoroutine(LaunchMissile());
    }
    IEnumerator LaunchMissile() {
        var rotation = Quaternion.LookRotation(-(Player.transform.position - transform.position));
        transform.rotation = rotation;
        while(true) {
            rotation = Quaternion.LookRotation(-(Player.transform.position - transform.position));
            // At 60 fps the factor 20*deltaTime is about 0.33, so each frame closes a third of the
            // remaining turn; the look vector runs from player to projectile.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 20f*Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, Player.transform.position, Speed * Time.deltaTime);
            yield return null;
        }
    }
}
