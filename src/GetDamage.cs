/*
 * Tracks the player's life gauge during the page-3 game state and drives the full-screen overlays
 * tied to it. A hit either drains the shield or takes life, rescales the gauge bar and restarts
 * the damage flash; low life shows a warning overlay and zero life reports failure once. Resets
 * restores everything, while the knock-out methods fade or snap a separate overlay. Every fade
 * steps alpha by 0.01 per shared wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetDamage : MonoBehaviour
{
    [SerializeField] Image damageScreen;
    [SerializeField] Image knockedOutScene;
    [SerializeField] Image lowHP_Screen;
    [SerializeField] RectTransform life;

    /// <summary>
    /// The bar's x scale equals the life value directly, so 600 is its full width.
    /// </summary>
    float fullLife = 600;
    float fLife = 600;

    /// <summary>
    /// Keeps Failed from being reported more than once; FullLife clears it.
    /// </summary>
    bool isdead = false;

    /// <summary>
    /// Held so a new hit can stop the running flash and restart it at full strength.
    /// </summary>
    IEnumerator damageFlash = null;

    /// <summary>
    /// One realtime wait, unaffected by Time.timeScale, reused by every fade loop.
    /// </summary>
    WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.01f);

    public void GetDamaged()
    {
        if(Game_Mgr.eNowGameState == Game_Mgr.GAMESTATE.GAMESTATE_PAGE3)
        {
            // While the shield is up the hit costs 200 shield gauge, no life and no flash.
            if (Game_Mgr.shieldON)
            {
                Game_Mgr.Instance.page3.ShieldEffect();
                Game_Mgr.Instance.StartShaking(Game_Mgr.Instance.page3.Shield, 16, 0.05f);
                Game_Mgr.Instance.shieldGauge.Damage(200);
                return;
            }

            LifeGaugeDown();

            if (damageFlash != null)
            {
                StopCoroutine(damageFlash);
                damageFlash = StartDamageScreen();
                StartCoroutine(damageFlash);
            }
            else
            {
                damageFlash = StartDamageScreen();
                StartCoroutine(damageFlash);
            }
        }
    }

    public void Resets()
    {
        FullLife();

        knockedOutScene.gameObject.SetActive(false);
        lowHP_Screen.gameObject.SetActive(false);
    }

    void FullLife()
    {
        isdead = false;
        life.gameObject.SetActive(true);
        life.localScale = new Vector3(fullLife, 30);
        fLife = this.fullLife;
    }

    void LifeGaugeDown()
    {
        Game_Mgr.noDamage = false;

        // Each hit costs 60 of 600: the 7th hit leaves 180 and shows the low-HP overlay, the 10th
        // leaves 0 and fails.
        fLife -= 60;

        if(fLife <= 0 && !isdead)
        {   
            isdead = true;
            Game_Mgr.Instance.page3.Failed();
            life.gameObject.SetActive(false);
            // Returns before rescaling, so the hidden bar keeps its last width.
            return;
        }
        else if(fLife <= 200)
        {
            if (!lowHP_Screen.gameObject.activeInHierarchy)
                lowHP_Screen.gameObject.SetActive(true);
        }

        life.localScale = new Vector3(fLife, 30);
        
    }

    public void EndKnockOut()
    {
        StartCoroutine(EndKnockOutScreen());
    }

    public void StartKnockOut()
    {
        StartCoroutine(StartKnockOutScreen());
    }

    public void KnockOut()
    {
        Color color = knockedOutScene.color;
        color.a = 1;
        knockedOutScene.color = color;
        
        knockedOutScene.gameObject.SetActive(true);
    }

    IEnumerator StartDamageScreen()
    {
        damageScreen.gameObject.SetActive(true);
        Color color = damageScreen.color;
        color.a = 0.5f;
        damageScreen.color = color;

        // Alpha falls from 0.5 to below 0.1 in about 40 steps, at least 0.4 s.
        while (damageScreen.color.a >= 0.1f)
        {
            yield return wait;

            color.a -= 0.01f;
            damageScreen.color = color;
        }

        damageScreen.gameObject.SetActive(false);
    }

    IEnumerator EndKnockOutScreen()
    {
        knockedOutScene.gameObject.SetActive(true);
        Color color = knockedOutScene.color;

        // Starts from the overlay's current alpha, which is 1 after KnockOut or
        // StartKnockOutScreen.
        while (knockedOutScene.color.a >= 0.1f)
        {
            yield return wait;
            color.a -= 0.01f;
            knockedOutScene.color = color;
        }

        knockedOutScene.gameObject.SetActive(false);
    }

    IEnumerator StartKnockOutScreen()
    {
        knockedOutScene.gameObject.SetActive(true);
        Color color = knockedOutScene.color;
        
        color.a = 0;
        knockedOutScene.color = color;

        while (knockedOutScene.color.a <= 1)
        {
            yield return wait;
            color.a += 0.01f;
            knockedOutScene.color = color;
        }

        // Accumulated alpha ends slightly above 1, so it is set back to exactly 1.
        color.a = 1;
        knockedOutScene.color = color;
    }
}
