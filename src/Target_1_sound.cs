/*
 * Handles the gunfire display for a shooting enemy. ShotsFired flashes the muzzle, plays the
 * gunshot and sends a visible bullet either to a miss position or to the player's shield gauge,
 * and on a hit it damages the player. Update moves that bullet each frame and hides it on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Target_1_sound : MonoBehaviour
{
    [SerializeField]
    GameObject muzzleFlash;
    /// <summary>
    /// One cached wait object is reused for every flash.
    /// </summary>
    WaitForSecondsRealtime muzzleTime = new WaitForSecondsRealtime(0.2f);

    Animator animator;

    [SerializeField]
    TargetParent targetParent;

    int missesBeforeHit;

    public GameObject bullet;
    bool bulletON = true;
    Vector3 bulletPos;
    void Start()
    {
        animator = GetComponent<Animator>();
        // Range(1, 4) with ints gives 1 to 3, so the player is hit on every second to fourth shot.
        // Starting at 2, the shots go to MissPos[1], then MissPos[0], then hit.
        missesBeforeHit = Random.Range(1, 4);

        if (bullet == null)
            bulletON = false;
        else
            bullet.SetActive(false);
    }
    private void Update()
    {
        if (bulletON)
        {
            // The bullet moves at 70 units per second even while hidden; on arrival it returns to
            // the muzzle. Before the first shot bulletPos is Vector3.zero.
            bullet.transform.position = Vector3.MoveTowards(bullet.transform.position, bulletPos, 70 * Time.deltaTime);
            if (Vector3.Distance(bullet.transform.position, bulletPos) < 0.01f)
            {
                bullet.SetActive(false);
                bulletPos = muzzleFlash.transform.position;
                bullet.transform.position = bulletPos;
            }
        }
    }

    void ShotsFired()
    {
        StartCoroutine(Muzzle_Flash());
        if (animator != null)
            animator.SetBool("Shoot", false);
        SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_GUNSHOT);

        // The hit branch runs once the countdown drops below zero; otherwise missesBeforeHit,
        // now 0 to 2, picks a miss position in MissPos, so MissPos needs at least 3 entries.
        if (--missesBeforeHit < 0)
        {
            missesBeforeHit = Random.Range(1, 4);
            bulletPos = Game_Mgr.Instance.shieldGauge.transform.position;
            if (bulletON)
                bullet.SetActive(true);
            // Damage lands 0.1 s later, through TargetParent.PlayerGetDamage.
            StartCoroutine(Damage());

        }
        else
        {
            bulletPos = Game_Mgr.Instance.MissPos[missesBeforeHit].transform.position;
            if (bulletON)
                bullet.SetActive(true);
        }

    }

    IEnumerator Damage()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        targetParent.PlayerGetDamage();
    }
    IEnumerator Muzzle_Flash()
    {
        muzzleFlash.SetActive(true);
        yield return muzzleTime;
        muzzleFlash.SetActive(false);
    }
    void MissileFired()
    {
        if (animator != null)
            animator.SetBool("Shoot", false);
        StartCoroutine(Muzzle_Flash());

    }
}
