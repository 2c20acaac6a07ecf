/*
 * Runs page 3 of the game. Initialize resets the player pose, shield, score, timer and slide menu,
 * then shows the page. OnClickEvent turns each click into a raycast shot whose effect and sound
 * depend on what was hit. The shield toggles on a key press and has a 4 s cooldown after it goes
 * down. Clear and Failed record the round in Game_Mgr.ShooterLists, open a dialog and stop the
 * timer coroutine. Most state lives in static Game_Mgr fields shared with other classes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Page3 : MonoBehaviour
{
    [SerializeField] private BulletPool bulletPool;

    //타이머
    private int m_iTime;

    // 타겟 사각형의 크기
    private const int m_iTargetRect_Length = 2;

    //타이머
    public static float m_fTimer;

    [SerializeField] private GameObject Background;

    [SerializeField] private GameObject UI;

    [SerializeField] private GameObject Timer;
    [SerializeField] private GameObject[] Text_Timer;          //0분 0초

    public Image shieldUI;
    public GameObject shieldGauge;

    public GameObject ShieldEFT;
    public GameObject Shield;
    public Animator Shield_ani;

    /// <summary>
    /// True while the ShieldDelay cooldown runs, and ShieldBtn ignores presses during that time.
    /// </summary>
    private bool b_shieldDelay = false;


    /// <summary>
    /// Order matters: the page is active first, so the cooldown that forcing the shield off starts
    /// can run (and one that Release cut short starts over); the shield is forced off before Resets
    /// and FindVitalThings, so a round never starts with the shield up or Game_Mgr.shieldON left
    /// true from the last round.
    /// </summary>
    public void Initialize()
    {
        //본인 활성화
        gameObject.SetActive(true);
        Game_Mgr.Instance.RestrictPlayerControll(true);
        ShieldEFT.SetActive(false);
        Game_Mgr.Instance.CameraPosReset();

        // With ANI true and on false, this goes through ShieldDown, so even a shield that is
        // already off plays its down animation and starts the 4 s cooldown.
        Shield_ON_OFF(false, true);
        Game_Mgr.hitCount = 0;

        //기본 값 셋팅
        Game_Mgr.Instance.Resets();

        //ui 활성화
        UI.SetActive(true);
        GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        //--------------------------------
        //타이머 초기화
        Timer.SetActive(true);
        // Default shown before any timing. StartTimer overwrites it when the timer is stopped.
        Game_Mgr.tShooterData.Time = "00 Min 0.00 Sec";
        m_fTimer = 0.0f;
        Text_Timer[0].GetComponent<Text>().text = string.Format("{0:00}", 0);
        Text_Timer[1].GetComponent<Text>().text = string.Format("{0:00}", 0);

        // 타겟 이미지 랜덤하게 선택 후 위치에 맞게 변경
        Game_Mgr.Instance.FindVitalThings();

        Game_Mgr.Instance.SlideMenu.initialize();
    }

    private void Update()
    {
        // The flag is cleared before DialogStandby runs, so each dialog end is handled once.
        if (Game_Mgr.bDialog_End)
        {
            Game_Mgr.bDialog_End = false;
            DialogStandby();
        }
    }

    public void Release()
    {
        Game_Mgr.bUISound = false;
        // Every bullet object in the shared list is destroyed, then the list is emptied with an
        // always-true predicate.
        foreach (GameObject bullet in Game_Mgr.BulletList)
        {
            Destroy(bullet);
        }

        Game_Mgr.BulletList.RemoveAll(x => true);

        Game_Mgr.Instance.CameraPosReset();

        Timer.SetActive(false);
        gameObject.SetActive(false);
    }
	//입력처리
   public void OnClickEvent(Vector3 worldpos)
    {
        // Any click clears bStopSlide, even one blocked below. This ends SlideButton's
        // StopSlideCheck wait and slides the menu back.
        if (Game_Mgr.bStopSlide)
            Game_Mgr.bStopSlide = false;

        //쉴드가 켜져 있을때 조준 불가능
        if (Game_Mgr.shieldON)
            return;
        if (!Game_Mgr.PlayerControll)
            return;
        RaycastHit tempHit = Game_Mgr.GetCilckGameObject3D(worldpos);
        GameObject hitObject = null;
        // When the raycast hits nothing, tempHit.collider is null and reading gameObject throws.
        // The catch then looks for a UI object under the pointer instead.
        try
        {
            hitObject = tempHit.collider.gameObject;
        }
        catch
        {
            hitObject = Game_Mgr.GetUIName(worldpos);
        }
        if (Game_Mgr.bStopSlide)
            Game_Mgr.bStopSlide = false;

        //허공에 클릭할수도 있으니
        if (hitObject == null)
        {
            SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_MissA1);
            return;
        }
            
        //총알 떨어진곳에 파티클 생성
        GameObject effect_instance = null;
        // A generic impact effect is spawned at the hit point before the branches below choose a
        // surface-specific one. A UI hit has no hit point, so it gets none.
        if (null != tempHit.collider)
        {
            effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.explode_Effect, true);
            effect_instance.transform.position = tempHit.point;
        }

        SoundMgr.Instance.Play_UIsound(SoundMgr.eUI_SOUND.eUI_SOUND_GUNSHOT);
        //총에 맞은게 타겟이면
        if (hitObject.name.Contains("Target"))
        {
            Debug.Log(hitObject.name);
            // Clearing the reference does not remove the generic effect already placed at the hit
            // point.
            effect_instance = null;
            // TargetChild receives both the object and the raycast hit, so it can react to where
            // the target was struck.
            hitObject.GetComponent<TargetChild>().TargetHit(hitObject, tempHit);
        }
        //미사일이면 파괴
        else if (hitObject.name.Contains("Missile"))
        {
            effect_instance = null;
            // The explosion is placed at the missile's own position rather than the hit point,
            // then the missile is destroyed.
            effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.ExplosionEffect, true);
            effect_instance.transform.position = hitObject.transform.position;
            Destroy(hitObject);

            SoundMgr.Instance.Play_Eftsound2(SoundMgr.eEFT_SOUND2.eEFT_SOUND_EXPLOSION);
        }
        //벽이면 콘크리트 이펙트
        else if (hitObject.name.Contains("wall"))
        {
            effect_instance = null;
            effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.Concrete_Effect, true);
            // LookRotation of the surface normal points the effect's forward axis out of the wall.
            effect_instance.transform.rotation = Quaternion.LookRotation(tempHit.normal);
            effect_instance.transform.localScale = new Vector3(8, 8, 8);
            // worldPositionStays true keeps the effect's world pose while making it follow the
            // wall from now on.
            effect_instance.transform.SetParent(hitObject.transform, true);
            // A quaternion's y component lies between -1 and 1, so y % 180 equals y. For example,
            // y = -0.3 moves the effect 1 toward +z, and y = 0.7 moves it 1 toward -z. The chained
            // assignment also updates the local tempHit copy.
            if (effect_instance.transform.rotation.y % 180 <= 0)
                effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, 1);
            else
                effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, -1);

            SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_Hit_CONCRETE);
        }
        //차에 맞으면(표면이 메쉬) 메탈, 나무 이펙트
        else if (hitObject.name.Contains("Mesh"))
        {
            effect_instance = null;

            // An object named with both "Mesh" and "Wood" gets the wood effect, pulled 0.5 toward
            // -z.
            if (hitObject.name.Contains("Wood"))
            {
                effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.Wood_Effect, true);
                effect_instance.transform.rotation = Quaternion.LookRotation(tempHit.normal);
                


                effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, -0.5f);
                effect_instance.transform.SetParent(hitObject.transform, true);

                SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_Hit_WOOD);
            }
            else
            {
                effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.Metal_Effect2, true);
                effect_instance.transform.rotation = Quaternion.LookRotation(tempHit.normal);





                if (effect_instance.transform.localRotation.y % 180 <= 0 || effect_instance.transform.localRotation.y % 180>= 180)
                    effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, 1);
                else
                    effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, -1);
                // This adds a further 0.5 on top of the ±1 above, so the net z offset is +1.5 or
                // -0.5.
                effect_instance.transform.position = tempHit.point = tempHit.point + new Vector3(0, 0, 0.5f);

                SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_HIT_C_2);

                effect_instance.transform.SetParent(hitObject.transform, true);
            }
        }

        //땅이면 흙먼지 이펙트
        else if (hitObject.name.Contains("Ground"))
        {
            // Ground hits place a dirt effect at the hit point, facing along the normal, with the
            // concrete sound. Unlike wall and mesh hits, the effect is not parented.
            effect_instance = CFX_SpawnSystem.GetNextObject(Game_Mgr.Dirt_Effect, true);
            effect_instance.transform.position = tempHit.point;

            SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_Hit_CONCRETE);
            effect_instance.transform.rotation = Quaternion.LookRotation(tempHit.normal);
        }
    }

    public void ShieldBtn()
    {
        // Presses during the cooldown are ignored. Otherwise the shield toggles, always with ANI
        // true.
        if (!b_shieldDelay)
        {
            if (Game_Mgr.shieldON)
            {
                Shield_ON_OFF(false, true);
            }
            else
            {
                Shield_ON_OFF(true, true);
            }
        }
    }


    public void OnArcadePush(string keys)
    {
        // The slide menu receives every key while it is active, before the PlayerControll check,
        // so menu navigation still works when player control is restricted.
        if (Game_Mgr.Instance.SlideMenu.gameObject.activeSelf)
            Game_Mgr.Instance.SlideMenu.OnArcadePush(keys);

        if (!Game_Mgr.PlayerControll)
            return;

        // "M" is the only key this page handles itself.
        if(keys == "M")
        {
            ShieldBtn();
        }
    }


    /// <summary>
    /// Lasts 4 s of real time regardless of time scale. The gauge is shown and the shield icon is
    /// red for that whole period.
    /// </summary>
    IEnumerator ShieldDelay()
    {
        shieldUI.color = Color.red;
        shieldGauge.SetActive(true);
        b_shieldDelay = true;
        yield return new WaitForSecondsRealtime(4.0f);
        b_shieldDelay = false;
        shieldGauge.SetActive(false);
        shieldUI.color = Color.white;

    }

    public void ShieldEffect()
    {
        // Turning the object off and on in one call re-triggers its enable, so anything it starts
        // on enable begins again even if it was already active.
        ShieldEFT.SetActive(false);
        ShieldEFT.SetActive(true);
    }

    /// <summary>
    /// ANI true with on true raises the shield with no cooldown. ANI true with on false calls
    /// ShieldDown. ANI false sets the shield instantly either way and starts the cooldown.
    /// </summary>
    public void Shield_ON_OFF(bool on,bool ANI = true)
    {
        if (ANI)
        {
            if (on)
            {
                ShieldEFT.SetActive(false);
                Shield.SetActive(on);
                Game_Mgr.Instance.shieldGauge.gameObject.SetActive(on);
                shieldUI.color = Color.green;
                Game_Mgr.shieldON = on;
            }
            else
            {
                ShieldDown();
            }
        }
        else
        {
            Shield.SetActive(on);
            Game_Mgr.Instance.shieldGauge.gameObject.SetActive(on);
            StartCoroutine(ShieldDelay());
            Game_Mgr.shieldON = on;
        }

    }

    /// <summary>
    /// ShieldGauge.Break also calls this. shieldON is cleared at once, so aiming works immediately,
    /// while hiding the Shield object is passed to Game_Mgr.ObjDelayOFF with a 0.3 s delay.
    /// </summary>
    public void ShieldDown()
    {
        Shield_ani.Play("ShieldDown");
        Game_Mgr.Instance.shieldGauge.gameObject.SetActive(false);
        Game_Mgr.shieldON = false;
        StartCoroutine(ShieldDelay());
        Game_Mgr.Instance.ObjDelayOFF(Shield, 0.3f);

    }

    private void DialogStandby()
    {
        // Runs after a dialog ends: clears the bullet-clearing flag, zeroes the timer and reopens
        // the slide menu.
        Game_Mgr.clearAllBullet = false;
        m_fTimer = 0.0f;

        Game_Mgr.Instance.SlideMenu.initialize();
    }

    public void StartTimers()
    {
        StartCoroutine(StartTimer());
    }

    public void Clear()
    {
        UIOFF();

        // noDamage starts true in ScoreCount.ResetScore. While it is still true, the round earns a
        // 10000 bonus before the score is recorded.
        if(Game_Mgr.noDamage)
        {
            Game_Mgr.Score += 10000;
        }
    
        Game_Mgr.tShooterData.Score = Game_Mgr.Score;
        Game_Mgr.ShooterLists.Add(Game_Mgr.tShooterData);

        Game_Mgr.DialogStart(Game_Mgr.DIALOG_MESSAGE.DIALOG_Clear);
        // Setting this makes StartTimer write the final time string on its next pass.
        Game_Mgr.bStopTimer = true;
    }

    public void Failed()
    {
        UIOFF();

        Game_Mgr.tShooterData.Score = Game_Mgr.Score;
        Game_Mgr.ShooterLists.Add(Game_Mgr.tShooterData);

        // Death releases the character's rotation and enables gravity so it falls over.
        Game_Mgr.Instance.cameraMove.Death();

        Game_Mgr.DialogStart(Game_Mgr.DIALOG_MESSAGE.DIALOG_Failed);
        Game_Mgr.bStopTimer = true;
    }


    /// <summary>
    /// Adds Time.deltaTime to m_fTimer every frame until bStopTimer is set, then formats the total.
    /// For example, 125.5 s becomes "2 Min 5.50 Sec", since N2 gives two decimals.
    /// </summary>
    IEnumerator StartTimer()
    {
        Game_Mgr.bStopTimer = false;

        while(true)
        {
            if(Game_Mgr.bStopTimer)
            {
                Game_Mgr.bStopTimer = false;
                int iTimerMin = (int)(m_fTimer/60);
                float fTimerSec = m_fTimer%60;
                Game_Mgr.tShooterData.Time = iTimerMin.ToString() + " Min " + fTimerSec.ToString("N2") + " Sec";
                break;
            }
            yield return null;
            // Time is added after the yield, so the frame in which the timer starts adds nothing.
            m_fTimer += Time.deltaTime;
        }
    }

    public void UIOFF()
    {
        UI.SetActive(false);
    }
}
