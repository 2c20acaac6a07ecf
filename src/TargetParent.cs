/*
 * Holds the shared state of one target and handles its death. TargetChild parts report hits here
 * with their object names. The first hit scores the target by name, stops its movement and
 * attacks, plays the death animation and effect, and disables the object five seconds later.
 * CountDown keeps the countdown marker turned toward the player and records the player that
 * PlayerGetDamage hurts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetParent : MonoBehaviour
{
    GameObject targetObj;
    RaycastHit hit_obj;
    TargetAniController targetAniController;
    TargetMove targetMove;
    ShootMissile shootMissile;
    GameObject player;

    [Header("자신의 고유 번호")]
    public int Targetnum;
    [Header("타겟 활성화 여부")]
    public bool targetActive = true;
    public bool isinPosition = false;
    [SerializeField]
    public GameObject countdownUI;
    [SerializeField]
    public SpriteRenderer countdownUI_sprite;
    void Start()
    {
        try
        {
            targetAniController = GetComponent<TargetAniController>();
            targetMove = GetComponent<TargetMove>();
        }
        catch
        {

        }
    }
    private void OnEnable()
    {
        // Resetting here lets a re-enabled object be hit and reach its position again.
        isinPosition = false;
        targetActive = true;
    }
    public void PlayerGetDamage()
    {
        // player is set only by CountDown, so StartCountDown must have run first.
        player.GetComponent<GetDamage>().GetDamaged();

    }
    public void TargetHit(string HitScore, GameObject TargetObj, RaycastHit Hit_obj)
    {
        // Movement stops on every hit, even after the target is already dead.
        targetMove.StopAllCoroutines();
        if (targetActive)
        {

            targetActive = false;

            // Matches are substrings and case-sensitive: a part named Hip_L counts as a body shot,
            // and a name with none of the keys counts as Neutralize.
            if (!HitScore.Contains("Hostage"))
            {
                SoundMgr.Instance.ScreamSound();

                if (HitScore.Contains("head"))
                    Game_Mgr.Instance.headShot();
                else if (HitScore.Contains("Neck"))
                    Game_Mgr.Instance.headShot();
                else if (HitScore.Contains("Hip"))
                    Game_Mgr.Instance.bodyShot();
                else if (HitScore.Contains("chest"))
                    Game_Mgr.Instance.bodyShot();
                else
                    Game_Mgr.Instance.Neutralize();

                Game_Mgr.hitCount++;
            }
            else
            {
                Game_Mgr.Instance.WrongShot();
                SoundMgr.Instance.Play_Eftsound3(SoundMgr.eEFT_SOUND3.eEFT_SOUND_FemaleSCREAM);
            }

            if (countdownUI_sprite != null)
            {
                countdownUI_sprite.gameObject.SetActive(false);
            }

            try
            {
                targetAniController.Dead();
            }
            catch
            {
            }
            // Stops the charging loop, so no new missile is fired; a missile already in flight
            // keeps homing.
            if (TryGetComponent<ShootMissile>(out ShootMissile shootMissile))
            {
                shootMissile.StopAllCoroutines();
            }
            targetObj = TargetObj;
            hit_obj = Hit_obj;
            Effect(HitScore);
            StartCoroutine(SetFalse());

        }

    }

    public void HostageRunning()
    {
    }

    IEnumerator CountDown(GameObject _player)
    {
        player = _player;
        while (true)
        {
            var dir = player.transform.position - transform.position;
            var rotate = Quaternion.LookRotation(dir);

            // A Lerp factor of 10 is clamped to 1, so the marker takes the full look rotation each
            // frame.
            countdownUI.transform.rotation = Quaternion.Lerp(transform.rotation, rotate, 10f);
            yield return null;
        }

    }
    public void StartCountDown(GameObject player)
    {

        StartCoroutine(CountDown(player));
    }

    void Effect(string hitscore)
    {
        // These are exact matches, unlike the substring checks in TargetHit, so a part named head
        // gets no effect.
        switch (hitscore)
        {
            case "Popper":
                break;

            case "Hostage":
                GameObject effect2 = CFX_SpawnSystem.GetNextObject(Game_Mgr.Cardboard_Effect2);
                effect2.transform.rotation = Quaternion.LookRotation(hit_obj.normal);
                // The chained assignment also stores the shifted point back into hit_obj; the
                // shift is 0.5 along world -z.
                effect2.transform.position = hit_obj.point = hit_obj.point + new Vector3(0, 0, -0.5f);
                // Parenting while keeping the world pose makes the effect follow the target
                // afterwards.
                effect2.transform.SetParent(targetObj.transform, true);
                break;
            case "A":
            case "C":
            case "D":
                GameObject effect = CFX_SpawnSystem.GetNextObject(Game_Mgr.Cardboard_Effect);
                effect.transform.rotation = Quaternion.LookRotation(hit_obj.normal);
                effect.transform.position = hit_obj.point = hit_obj.point + new Vector3(0, 0, -0.5f);
                effect.transform.SetParent(targetObj.transform, true);
                break;
        }
    }

    IEnumerator SetFalse()
    {
        yield return new WaitForSecondsRealtime(5f);
        gameObject.SetActive(false);
    }
}
