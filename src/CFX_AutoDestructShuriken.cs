/*
 * Once enabled, polls its particle system every half second. When all particles, including those
 * of child systems, are dead, it either deactivates or destroys the object, depending on
 * OnlyDeactivate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!this.GetComponent<ParticleSystem>().IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    this.gameObject.SetActive(false);
                    break;
                }
                else
                    GameObject.Destroy(this.gameObject);
                break;
            }

            // While Game_Mgr.clearAllBullet is set, the object is hidden early, and deactivation
            // stops this coroutine.
            if (Game_Mgr.clearAllBullet)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
