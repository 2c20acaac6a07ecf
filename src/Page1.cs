/*
 * Runs the title page: a highlight marks the selected button, moved either by pointer clicks
 * resolved from world positions or by arcade keys. Both paths end by invoking the chosen button's
 * onClick after a 0.2 s delay, and the button handlers then start the game, quit, open or close
 * the rule page, or toggle its English text. Every click also spawns a bullet that fades out and
 * is destroyed, and leaving the page or toggling the rule page destroys every bullet in
 * Game_Mgr.BulletList and empties the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page1 : MonoBehaviour
{
    enum SELECTTAB    // 버튼 선택 태그
    {
        SELECTTAB_Start,
        SELECTTAB_CP,
        SELECTTAB_CLOSE,
        SELECTTAB_OPEN_RULEPAGE,
        SELECTTAB_LangChange,
    }
    /// <summary>
    /// Current highlighted button; MoveSelectTab places Img_ButtonSelect from this value.
    /// </summary>
    SELECTTAB eSelect;

    [SerializeField] GameObject Btn_Start;
    [SerializeField] GameObject Btn_CP;
    [SerializeField] GameObject Btn_Close;
    [SerializeField] GameObject Btn_Open_Rulepage;
    [SerializeField] GameObject Btn_LangChange;
    [SerializeField] GameObject Game_Rule_Page;
    [SerializeField] GameObject Game_Rule_EN;
    [SerializeField] GameObject Game_Rule_KR;

    [SerializeField] GameObject Img_ButtonSelect;

    public void Initialize()
    {
        gameObject.SetActive(true);

        GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        eSelect = SELECTTAB.SELECTTAB_Start;
        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Start, 12, 12);

        // Opens the rule page only on the first play, and clears the flag so it never reopens by
        // itself.
        if (Game_Mgr.isFirstPlay)
        {
            Game_Mgr.isFirstPlay = false;
            Button_OpenRulePage();
        }
        Game_Mgr.Instance.Page_Load.SetActive(false);
        Game_Mgr.Instance.RotateSMT_Notice.SetActive(false);
    }

    public void Release()
    {
        Game_Mgr.bUISound = false;
        foreach (GameObject obj in Game_Mgr.BulletList) { Destroy(obj); }
        // The always-true predicate empties the list, so no destroyed objects stay referenced.
        Game_Mgr.BulletList.RemoveAll(delegate (GameObject x) { return true; });
        gameObject.SetActive(false);
    }

    public void OnClickEvent(Vector3 worldpos)
    {
        // The UI object under the point is found before the bullet is created at the same point.
        GameObject pushObj = Game_Mgr.GetUIName(worldpos);
        GameObject bullet = Game_Mgr.CreateBullet(this.gameObject.transform, worldpos);

        // The bullet fades over 0.5 s and is destroyed, whether or not a button was hit.
        StartCoroutine(Singleton<IEnumerators>.Instance.FadeOutCoroutine(bullet, 0.5f, true));

        if (null != pushObj)
        {
            // Names are matched by substring in this order and the first match wins, so a name
            // containing both "Start" and "Close" counts as Start.
            if(pushObj.name.Contains("Start"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_Start);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Start));
                return;
            }
            else if (pushObj.name.Contains("CP"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_CP);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_CP));
                return;
            }
            else if (pushObj.name.Contains("GameRule"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_OPEN_RULEPAGE);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Open_Rulepage));
                return;
            }
            else if (pushObj.name.Contains("Close"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_CLOSE);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Close));
                return;
            }
            else if (pushObj.name.Contains("Lang"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_LangChange);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_LangChange));
                return;
            }
        }

        // A click that hits no button plays the miss sound unless Game_Mgr.bUISound is set, in
        // which case the sound is skipped once and the flag cleared.
        if(!Game_Mgr.bUISound)
            SoundMgr.Instance.Play_UIsound(SoundMgr.eUI_SOUND.eUI_SOUND_MISS);
        else
            Game_Mgr.bUISound = false;
    }

    public void OnArcadePush(string keys)
    {
        switch(keys)
        {
            // U and D move only along the Start, rule page and CP column; from Close or LangChange
            // they do nothing.
            case ("U"):
                if (eSelect == SELECTTAB.SELECTTAB_CP)
                {
                    eSelect = SELECTTAB.SELECTTAB_OPEN_RULEPAGE;
                }
                else if (eSelect == SELECTTAB.SELECTTAB_OPEN_RULEPAGE)
                {
                    eSelect = SELECTTAB.SELECTTAB_Start;
                }
                break;
            case ("D"):
                if (eSelect == SELECTTAB.SELECTTAB_Start)
                {
                    eSelect = SELECTTAB.SELECTTAB_OPEN_RULEPAGE;
                }
                else if (eSelect == SELECTTAB.SELECTTAB_OPEN_RULEPAGE)
                {
                    eSelect = SELECTTAB.SELECTTAB_CP;
                }
                break;
            // L and R move only between Close and LangChange, which are reached when
            // Button_OpenRulePage selects Close.
            case ("L"):
                if (eSelect == SELECTTAB.SELECTTAB_CLOSE)
                {
                    eSelect = SELECTTAB.SELECTTAB_LangChange;
                }
                break;
            case ("R"):
                if (eSelect == SELECTTAB.SELECTTAB_LangChange)
                {
                    eSelect = SELECTTAB.SELECTTAB_CLOSE;
                }
                break;
            // S fires the selected button through the same 0.2 s delay as a click, so its onClick
            // handler runs either way.
            case ("S"):
                switch(eSelect)
                {
                    case (SELECTTAB.SELECTTAB_Start):
                        StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Start));
                        break;
                    case (SELECTTAB.SELECTTAB_CP):
                        StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_CP));
                        break;
                    case (SELECTTAB.SELECTTAB_OPEN_RULEPAGE):
                        StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Open_Rulepage));
                        break;
                    case (SELECTTAB.SELECTTAB_CLOSE):
                        StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Close));
                        break;
                    case (SELECTTAB.SELECTTAB_LangChange):
                        StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_LangChange));
                        break;
                }
                break;
        }

        // Runs for every key, including unknown ones, so the highlight always matches eSelect.
        MoveSelectTab();
    }

    public void MoveSelectTab()
    {
        switch(eSelect)
        {
            case SELECTTAB.SELECTTAB_Start:
                {
                    Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Start, 12, 12);
                }
                break;
            case SELECTTAB.SELECTTAB_CP:
                {
                    Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_CP, 12, 12);
                }
                break;
            case SELECTTAB.SELECTTAB_CLOSE:
                {
                    Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Close, 12, 12);
                }
                break;
            case SELECTTAB.SELECTTAB_OPEN_RULEPAGE:
                {
                    Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Open_Rulepage, 12, 12);
                }
                break;
            case SELECTTAB.SELECTTAB_LangChange:
                {
                    Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_LangChange, 12, 12);
                }
                break;
        }
    }

    public void MoveButtonSelect(int iSelectTab)
    {
        // The int is cast without a check; a value outside the enum matches no case in
        // MoveSelectTab and leaves the highlight where it was.
        eSelect = (SELECTTAB)iSelectTab;
        
        MoveSelectTab();
    }

    public void Button_Start()
    {
        // Only requests page 2 through Game_Mgr.eNewGameState; this page does not hide itself
        // here.
        Game_Mgr.eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE2;
    }

    public void Button_CP()
    {
        Game_Mgr.Instance.QuitGame();
    }

    public void Button_OpenRulePage()
    {
        Game_Rule_Page.SetActive(true);
        foreach (GameObject obj in Game_Mgr.BulletList) { Destroy(obj); }
        Game_Mgr.BulletList.RemoveAll(delegate (GameObject x) { return true; });
        // Selecting Close lets the S key shut the rule page straight away.
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_CLOSE);
    }

    public void Button_Notice_Close()
    {
        Game_Rule_Page.SetActive(false);
        foreach (GameObject obj in Game_Mgr.BulletList) { Destroy(obj); }
        Game_Mgr.BulletList.RemoveAll(delegate (GameObject x) { return true; });
        // Returns the highlight to Start once the rule page is shut.
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_Start);
    }

    public void Button_LanguageChange()
    {
        // Only the English rule object is toggled; its active state flips on every call.
        if (Game_Rule_EN.activeInHierarchy)
            Game_Rule_EN.SetActive(false);
        else
            Game_Rule_EN.SetActive(true);
    }
}
