/*
 * Runs a full-screen dialog that first asks the player to confirm they are ready, then, after a
 * round ends, fades in a background and shows the sorted ranking and score breakdown with retry,
 * rank-clear and quit options. DialogSetting opens it and branches on Game_Mgr.eDialogMessage. The
 * stand-by message leads to DelayStandBy, which starts the game timer. Clear, failed and stop lead
 * through ManualMessage and DelayBackGroundOut to End and ResultDataSetting. Input arrives either
 * as world-space clicks in OnClickEvent or as arcade keys in OnArcadePush, which moves the eSelect
 * cursor and fires the Button_ handlers. Release hides everything, clears bullets and deactivates
 * the object; the ready, not-ready and retry paths all end in it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Dialog_Page : MonoBehaviour
{
    /// <summary>
    /// Cursor positions for arcade navigation. Each named value except NONE maps to one button in
    /// MoveSelectTab, and MoveButtonSelect casts raw ints onto this enum, so its implicit numbering
    /// (NONE 0, NotReady 1 through CP 7) is part of that contract.
    /// </summary>
    private enum SELECTTAB
    {
        SELECTTAB_NONE = 0,
        SELECTTAB_NotReady,
        SELECTTAB_ImReady,
        SELECTTAB_TryAgain,
        SELECTTAB_RankClear,
        SELECTTAB_Yes,
        SELECTTAB_No,
        SELECTTAB_CP

    }
    /// <summary>
    /// Starts on ImReady to match the stand-by prompt. NONE means no button accepts the select key,
    /// which OnArcadePush uses to ignore presses while a transition runs.
    /// </summary>
    private SELECTTAB eSelect = SELECTTAB.SELECTTAB_ImReady;

    #region [SerializeField]
    [SerializeField] private GameObject Fade_Background;
    [SerializeField] private GameObject Timer;
    [SerializeField] private GameObject BackGround;
    [SerializeField] private GameObject Name;
    [SerializeField] private GameObject rank1_eft;
    [SerializeField] private GameObject Result_UI;
    [SerializeField] private GameObject Text_Rank;
    [SerializeField] private GameObject Text_Score;
    /// <summary>
    /// Ranking rows filled in order by ResultDataSetting, which reaches indices 0 to 12, so the
    /// array needs at least 13 entries. Each row is expected to have children named Rank, Name,
    /// Hit_Factor and Highlight.
    /// </summary>
    [SerializeField] private GameObject[] Rank;
    [SerializeField] private Text Text_NShot, Text_Head, Text_Body, Text_civil, Text_time;
    [SerializeField] private GameObject NoHit;
    [SerializeField] private GameObject ManualText;
    [SerializeField] private GameObject Text_StandBy;
    [SerializeField] private GameObject Page3_Button;
    [SerializeField] private GameObject Btn_NotReady;
    [SerializeField] private GameObject Btn_ImReady;
    [SerializeField] private GameObject Btn_TryAgain;
    [SerializeField] private GameObject Btn_CP;
    [SerializeField] private GameObject Btn_RankClear;
    [SerializeField] private GameObject Btn_Notice_Yes;
    [SerializeField] private GameObject Btn_Notice_No;
    [SerializeField] private GameObject Btn_Skip;
    [SerializeField] private GameObject result_explain;
    /// <summary>
    /// Highlight image that Game_Mgr.ButtonSelected moves onto the button currently chosen by
    /// eSelect.
    /// </summary>
    [SerializeField] private GameObject Img_ButtonSelect;
    [SerializeField] private GameObject RankClear_UI_BOX;
    [SerializeField] private GameObject Skip_UI;


    #endregion
    #region [Variable]
    private Image result_Color;
    #endregion

    private GameObject fanfareEffect;
    #region [Functions]

    /// <summary>
    /// Makes the dialog visible and centered. In the PAGE3 state it either presents the ready
    /// buttons with ImReady selected or, for clear, failed and stop messages, hands over to
    /// ManualMessage; any other state or message leaves the dialog just shown.
    /// </summary>
    public void DialogSetting()
    {
        this.gameObject.SetActive(true);
        // Vector3.zero converts to Vector2 here, placing the panel exactly at its anchor.
        GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        Img_ButtonSelect.SetActive(true);
        if (Game_Mgr.eNowGameState == Game_Mgr.GAMESTATE.GAMESTATE_PAGE3)
        {
            switch (Game_Mgr.eDialogMessage)
            {
                case Game_Mgr.DIALOG_MESSAGE.DIALOG_StandBy:
                    {
                        Page3_Button.SetActive(true);
                        eSelect = SELECTTAB.SELECTTAB_ImReady;
                        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_ImReady);
                    }
                    break;
                case Game_Mgr.DIALOG_MESSAGE.DIALOG_Clear:
                case Game_Mgr.DIALOG_MESSAGE.DIALOG_Failed:
                case Game_Mgr.DIALOG_MESSAGE.DIALOG_Stop:
                    {
                        ManualMessage();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the dialog to its hidden state: destroys bullets and the fanfare object, hides the
    /// message, stand-by, button, ranking and result elements, clears the selection and deactivates
    /// this object.
    /// </summary>
    public void Release()
    {
        Destroy(fanfareEffect);
        Game_Mgr.bUISound = false;

        foreach (GameObject Bullet in Game_Mgr.BulletList)
            Destroy(Bullet);
        // RemoveAll with an always-true predicate empties the list after the objects are
        // destroyed; removing inside the foreach would break the enumeration.
        Game_Mgr.BulletList.RemoveAll(x => true);


        ManualText.SetActive(false);
        // Rebind resets the animator to its default state so the stand-by text animates from the
        // start when next shown.
        Text_StandBy.GetComponent<Animator>().Rebind();
        Text_StandBy.SetActive(false);
        Page3_Button.SetActive(false);

        foreach (GameObject rankRow in Rank)
            rankRow.SetActive(false);

        Result_UI.SetActive(false);

        rank1_eft.SetActive(false);
        eSelect = SELECTTAB.SELECTTAB_NONE;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a pointer hit at a world position. A bullet mark fading over 0.5 seconds is spawned
    /// on every call, then the UI object under the point is matched by name to a button whose click
    /// is triggered through DelayButtonOnClick.
    /// </summary>
    public void OnClickEvent(Vector3 worldpos)
    {
        var pushObj = Game_Mgr.GetUIObj(worldpos);
        var bullet = Game_Mgr.CreateBullet(this.gameObject.transform, worldpos);
        StartCoroutine(Singleton<IEnumerators>.Instance.FadeOutCoroutine(bullet, 0.5f));

        if (null != pushObj)
        {
            // Checks run in this order and the first match returns, so a name such as
            // Btn_NotReady, which also contains Btn_No, reaches the NotReady button; the broad CP
            // test comes last.
            if (pushObj.name.Contains("NotReady"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_NotReady));
                return;
            }

            if (pushObj.name.Contains("I'mReady"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_ImReady));
                return;
            }

            if (pushObj.name.Contains("TryAgain"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_TryAgain));
                return;
            }

            if (pushObj.name.Contains("RankClear"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_RankClear));
                return;
            }

            if (pushObj.name.Contains("Btn_Yes"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Notice_Yes));
                return;
            }

            if (pushObj.name.Contains("Btn_No"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Notice_No));
                return;
            }

            if (pushObj.name.Contains("Btn_Skip"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Skip));
                return;
            }

            if (pushObj.name.Contains("CP"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_CP));
                return;
            }


        }

        // Reached when nothing was hit or the hit object matches no button name. When the flag is
        // set it suppresses one miss sound and is consumed here; Release also clears it.
        if(!Game_Mgr.bUISound)
            SoundMgr.Instance.Play_UIsound(SoundMgr.eUI_SOUND.eUI_SOUND_MISS); // 미스 사운드
        else
            Game_Mgr.bUISound = false;

    }



    /// <summary>
    /// Handles the arcade keys L, R, U, D and S by moving eSelect or firing the selected button's
    /// handler.
    /// </summary>
    public void OnArcadePush(string keys)
    {
        switch (keys)
        {
            // Left and right walk a row: NotReady and ImReady on the stand-by screen, and
            // RankClear, TryAgain and CP from left to right on the result screen. A press at the
            // end of a row changes nothing, and Yes/No toggle from either key. Example: from CP, L
            // gives TryAgain, a second L gives RankClear, and a third L stays on RankClear.
            case "L":
                {
                    switch (eSelect)
                    {
                        case SELECTTAB.SELECTTAB_ImReady:
                            eSelect = SELECTTAB.SELECTTAB_NotReady;
                            break;

                        case SELECTTAB.SELECTTAB_CP:
                            eSelect = SELECTTAB.SELECTTAB_TryAgain;
                            break;

                        case SELECTTAB.SELECTTAB_TryAgain:
                            eSelect = SELECTTAB.SELECTTAB_RankClear;
                            break;

                        case SELECTTAB.SELECTTAB_Yes:
                        case SELECTTAB.SELECTTAB_No:
                            eSelect =(eSelect == SELECTTAB.SELECTTAB_Yes) ? SELECTTAB.SELECTTAB_No : SELECTTAB.SELECTTAB_Yes;
                            break;
                    }
                }
                break;

            case "R":
                {
                    switch (eSelect)
                    {
                        case SELECTTAB.SELECTTAB_NotReady:
                            eSelect = SELECTTAB.SELECTTAB_ImReady;
                            break;

                        case SELECTTAB.SELECTTAB_TryAgain:
                            eSelect = SELECTTAB.SELECTTAB_CP;
                            break;

                        case SELECTTAB.SELECTTAB_RankClear:
                            eSelect = SELECTTAB.SELECTTAB_TryAgain;
                            break;

                        case SELECTTAB.SELECTTAB_Yes:
                        case SELECTTAB.SELECTTAB_No:
                            eSelect = (eSelect == SELECTTAB.SELECTTAB_Yes) ? SELECTTAB.SELECTTAB_No : SELECTTAB.SELECTTAB_Yes;
                            break;
                    }
                }
                break;

            // Up and down are accepted but change no selection in any state.
            case "U":
                {
                    switch (eSelect)
                    {
                        case SELECTTAB.SELECTTAB_NONE:
                            break;

                        default:
                            break;
                    }
                }
                break;
            case "D":
                {
                    switch (eSelect)
                    {
                        case SELECTTAB.SELECTTAB_NONE:
                            break;

                        default:
                            break;
                    }
                }
                break;


            case "S":
                {
                    switch (eSelect)
                    {
                        // Returning here skips both the UI sound and MoveSelectTab, so a select
                        // press while nothing is chosen has no visible effect.
                        case SELECTTAB.SELECTTAB_NONE:
                            return;

                        case SELECTTAB.SELECTTAB_NotReady:
                            Button_NotReady();
                            break;
                        case SELECTTAB.SELECTTAB_ImReady:

                            Button_ImReady();
                            break;

                        case SELECTTAB.SELECTTAB_TryAgain:
                            Button_TryAgain();
                            break;

                        case SELECTTAB.SELECTTAB_RankClear:
                            Button_RankClear();
                            break;
                        case SELECTTAB.SELECTTAB_Yes:
                            Button_Notice_Yes();
                            break;

                        case SELECTTAB.SELECTTAB_No:
                            Button_Notice_No();
                            break;

                        case SELECTTAB.SELECTTAB_CP:
                            Button_CP();
                            break;
                    }
                    // Played after the handler, so a handler that changes eSelect (ImReady setting
                    // NONE, for example) still gets the sound.
                    Game_Mgr.PlayUISound();
                }
                break;

            default:
                break;
        }
        // Runs after every key except select with NONE, re-placing the highlight on whatever
        // eSelect now holds.
        MoveSelectTab();
    }


    /// <summary>
    /// Maps eSelect to its button and moves the highlight there. NONE and any value outside the
    /// named members match no case and leave the highlight where it was.
    /// </summary>
    public void MoveSelectTab()
    {
        switch (eSelect)
        {
            case SELECTTAB.SELECTTAB_NotReady:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_NotReady);
                break;
            case SELECTTAB.SELECTTAB_ImReady:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_ImReady);
                break;

            case SELECTTAB.SELECTTAB_TryAgain:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_TryAgain);
                break;

            case SELECTTAB.SELECTTAB_CP:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_CP);
                break;

            case SELECTTAB.SELECTTAB_RankClear:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_RankClear);
                break;

            case SELECTTAB.SELECTTAB_Yes:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Notice_Yes);
                break;

            case SELECTTAB.SELECTTAB_No:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Notice_No);
                break;
        }
    }

    /// <summary>
    /// Casts without range checking, following the enum's numbering; for example, 5 becomes Yes and
    /// 3 becomes TryAgain.
    /// </summary>
    public void MoveButtonSelect(int iSelectTab)
    {
        eSelect = (SELECTTAB)iSelectTab;
        MoveSelectTab();
    }


    /// <summary>
    /// Release runs first and deactivates the dialog, then the PAGE1 state is requested through
    /// eNewGameState.
    /// </summary>
    public void Button_NotReady()
    {
        Release();

        Game_Mgr.eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE1;
    }

    /// <summary>
    /// Clearing the selection first makes further select presses return early while DelayStandBy
    /// runs.
    /// </summary>
    public void Button_ImReady()
    {
        eSelect = SELECTTAB.SELECTTAB_NONE;
        StartCoroutine(DelayStandBy());
    }


    /// <summary>
    /// The dialog is released and bullets are flagged for clearing before MainPage loads, then the
    /// PAGE2 state is requested.
    /// </summary>
    public void Button_TryAgain()
    {
        Release();
        Game_Mgr.clearAllBullet = true;
        Singleton<LoadSceneMgr>.Instance.LoadScene("MainPage");
        Game_Mgr.eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE2;
    }

    /// <summary>
    /// Opens the confirmation box and moves the cursor to Yes, so L and R now toggle between Yes
    /// and No.
    /// </summary>
    public void Button_RankClear()
    {
        RankClear_UI_BOX.SetActive(true);
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_Yes);
    }

    /// <summary>
    /// Empties the in-memory ranking and writes it to the rank file, so the cleared list persists.
    /// The rows are hidden because they still show the old entries, and the cursor returns to
    /// TryAgain.
    /// </summary>
    public void Button_Notice_Yes()
    {
        Game_Mgr.ShooterLists.Clear();
        Singleton<FileMgr>.Instance.SaveRankDataSetting();
        Singleton<FileMgr>.Instance.SaveData(Singleton<FileMgr>.Instance.strRankDataPath);

        foreach (GameObject rankRow in Rank)
            rankRow.SetActive(false);

        RankClear_UI_BOX.SetActive(false);
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_TryAgain);
    }

    /// <summary>
    /// Cancels the clear: only the box closes, and the cursor returns to TryAgain.
    /// </summary>
    public void Button_Notice_No()
    {
        RankClear_UI_BOX.SetActive(false);
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_TryAgain);
    }

    public void Button_CP()
    {
        Game_Mgr.Instance.QuitGame();
    }

    /// <summary>
    /// Sorts and ranks the stored shooters, fills up to 13 ranking rows, finds the current
    /// shooter's rank, saves the ranking, and writes the result panel texts according to the dialog
    /// message.
    /// </summary>
    private void ResultDataSetting()  // 결과 리스트 출력.
    {
        // Reset first so a previous no-hit result does not stay visible.
        NoHit.SetActive(false);
        if (Game_Mgr.ShooterLists.Count > 0)
        {
            // OrderByDescending is a stable sort, so equal scores keep their earlier list order;
            // ranks are then assigned by position.
            Game_Mgr.ShooterLists = Game_Mgr.ShooterLists.OrderByDescending(x => x.Score).ToList();
        }

        for (int i = 0; i < Game_Mgr.ShooterLists.Count; i++)
        {
            var shooter = Game_Mgr.ShooterLists[i];
            shooter.Rank = i + 1;
            // The changed entry is written back so the list itself carries the new rank before
            // saving.
            Game_Mgr.ShooterLists[i] = shooter;

            // Only the first 13 entries get a row; lower ranks still receive a rank number and are
            // saved.
            if (13 > i)
            {
                ShooterRankDataActive(Rank[i], Game_Mgr.ShooterLists[i]);
            }

            // The current shooter is found by matching name and score, and the loop does not stop
            // at the first match. With duplicates, the last match sets tShooterData.Rank and every
            // matching visible row is highlighted. Example: with scores 9000, 7000, 7000 where
            // both 7000 entries match, the shooter gets rank 3 and rows 2 and 3 are highlighted.
            if (Game_Mgr.ShooterLists[i].Name == Game_Mgr.tShooterData.Name && Game_Mgr.ShooterLists[i].Score == Game_Mgr.tShooterData.Score)
            {
                Game_Mgr.tShooterData.Rank = Game_Mgr.ShooterLists[i].Rank;

                if (13 > i)
                {
                    // Works because ShooterRankDataActive above has already reset Highlight for
                    // this row; reversing the two calls would clear it.
                    Rank[i].transform.Find("Highlight").gameObject.SetActive(true);
                }
            }
        }

        // Ranks are saved after reassignment, whatever the dialog message.
        Singleton<FileMgr>.Instance.SaveRankDataSetting();
        Singleton<FileMgr>.Instance.SaveData(Singleton<FileMgr>.Instance.strRankDataPath);

        // 결과 화면
        switch (Game_Mgr.eDialogMessage)
        {
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Clear:
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Failed:
                {
                    if (Game_Mgr.noDamage)
                    {
                        NoHit.SetActive(true);
                    }


                    Name.GetComponent<Text>().text = Game_Mgr.tShooterData.Name.ToString();
                    Text_Rank.GetComponent<Text>().text = Game_Mgr.tShooterData.Rank.ToString();
                    Text_Score.GetComponent<Text>().text = Game_Mgr.tShooterData.Score.ToString();
                    // Each line pairs a fixed per-hit value with the hit count, so 4 head shots
                    // show as 3000 x 4. These texts are display only and do not compute the score.
                    Text_NShot.text = string.Format("5000 x {0}", Game_Mgr.Nshot);
                    Text_Head.text = string.Format("3000 x {0}", Game_Mgr.Headshot);
                    Text_Body.text = string.Format("1000 x {0}", Game_Mgr.Bodyshot);
                    Text_civil.text = string.Format("-6000 x {0}", Game_Mgr.civil_shot);
                    Text_time.text = Game_Mgr.tShooterData.Time;
                }
                break;
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Stop:
                {
                    Name.GetComponent<Text>().text = Game_Mgr.tShooterData.Name.ToString();
                    // A stopped round shows "Stop" instead of a rank and "00" as the score; it was
                    // never added to ShooterLists, so the ranking above does not hold it.
                    Text_Rank.GetComponent<Text>().text = "<color=yellow>Stop</color>";
                    Text_Score.GetComponent<Text>().text = "00";
                    Text_NShot.text = "";
                    Text_Head.text = "";
                    Text_Body.text = "";
                    Text_civil.text = "";
                    Text_time.text = Game_Mgr.tShooterData.Time;
                }
                break;
        }
    }

    /// <summary>
    /// Fills one ranking row from a shooter and turns its highlight off; the caller decides
    /// afterwards whether to highlight it.
    /// </summary>
    private void ShooterRankDataActive(GameObject RankData, Game_Mgr.ShooterData ShooterData)
    {
        RankData.SetActive(true);
        RankData.transform.Find("Rank").gameObject.GetComponent<Text>().text = ShooterData.Rank.ToString();
        RankData.transform.Find("Name").gameObject.GetComponent<Text>().text = ShooterData.Name;
        RankData.transform.Find("Hit_Factor").gameObject.GetComponent<Text>().text = ShooterData.Score.ToString();
        RankData.transform.Find("Highlight").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the end-of-round message (empty text for a clear), removes bullets, and starts the
    /// background fade that leads to the result screen.
    /// </summary>
    private void ManualMessage()
    {
        Img_ButtonSelect.SetActive(false);
        Text_StandBy.SetActive(false);
        ManualText.SetActive(true);


        foreach (GameObject Bullet in Game_Mgr.BulletList)
            Destroy(Bullet);
        Game_Mgr.BulletList.RemoveAll(x => true);


        switch (Game_Mgr.eDialogMessage)
        {
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Clear:
                ManualText.GetComponent<Text>().text = "";
                break;
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Failed:
                ManualText.GetComponent<Text>().text = "Failed";
                break;
            case Game_Mgr.DIALOG_MESSAGE.DIALOG_Stop:
                ManualText.GetComponent<Text>().text = "Stop";
                break;

        }


        StartCoroutine(DelayBackGroundOut());
    }

    /// <summary>
    /// Final step of the result path: tears down the slide menu and camera setting, swaps the
    /// message for the result panel, builds the ranking, and puts the cursor on TryAgain.
    /// </summary>
    private void End()
    {
        Game_Mgr.Instance.SlideMenu.Release();
        Game_Mgr.Instance.cameraMove.resetCamSet();

        this.Timer.SetActive(false);
        ManualText.SetActive(false);
        Result_UI.SetActive(true);
        ResultDataSetting();

        // Reads the rank that ResultDataSetting has just set, so it must follow that call; a
        // failed round ranked first shows no effect.
        if (Game_Mgr.tShooterData.Rank == 1 && Game_Mgr.eDialogMessage == Game_Mgr.DIALOG_MESSAGE.DIALOG_Clear)
            rank1_eft.SetActive(true);


        Img_ButtonSelect.SetActive(true);
        eSelect = SELECTTAB.SELECTTAB_TryAgain;
        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_TryAgain);
    }


    /// <summary>
    /// Stand-by sequence after the player confirms: clears the screen and bullets, shows the skip
    /// button, plays the stand-by cue and beep, then starts the game timer and closes the dialog.
    /// </summary>
    IEnumerator DelayStandBy()
    {
        Img_ButtonSelect.SetActive(false);
        ManualText.SetActive(false);
        Page3_Button.SetActive(false);
        // One frame passes after hiding the buttons before the bullets are destroyed.
        yield return null;

        foreach (GameObject Bullet in Game_Mgr.BulletList)
            Destroy(Bullet);
        Game_Mgr.BulletList.RemoveAll(x => true);
        // Realtime waits keep this schedule even if Time.timeScale changes.
        yield return new WaitForSecondsRealtime(0.5f);


        // The selection moves to CP while the skip UI is briefly shown; both the highlight and the
        // skip UI are hidden again right after, so only Btn_Skip stays visible, and the selection
        // is cleared again so an "S" press during the wait quits nothing.
        MoveButtonSelect((int)SELECTTAB.SELECTTAB_CP);
        Img_ButtonSelect.SetActive(true);
        Skip_UI.SetActive(true);
        Btn_Skip.SetActive(true);

        Img_ButtonSelect.SetActive(false);
        Skip_UI.SetActive(false);
        eSelect = SELECTTAB.SELECTTAB_NONE;


        // Stand-by sound, then a 2.3 second real-time wait, then the beep that precedes starting
        // the timer.
        SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_STANDBY);
        yield return new WaitForSecondsRealtime(2.3f);
        SoundMgr.Instance.Play_Eftsound(SoundMgr.eEFT_SOUND.eEFT_SOUND_BEEP);



        // The end flag and timer start come before Release, which deactivates this object as the
        // coroutine's last step.
        Game_Mgr.bDialog_End = true;
        Game_Mgr.Instance.StartTimer();
        Release();
    }

    /// <summary>
    /// Makes the background transparent, waits a second, fades it to opaque, then moves on to the
    /// result screen.
    /// </summary>
    IEnumerator DelayBackGroundOut()
    {
        Color bgColor = BackGround.GetComponent<Image>().color;
        bgColor.a = 0.0f;
        BackGround.GetComponent<Image>().color = bgColor;

        yield return new WaitForSecondsRealtime(1.0f);

        do
        {
            yield return new WaitForSecondsRealtime(0.01f);
            // Alpha grows by 0.015686275 per step from 0. After 63 steps it is about 0.988, and
            // the 64th step passes 1.0 and ends the loop, so the fade takes at least 0.64 seconds
            // of real time after the first one-second pause.
            bgColor.a += 0.015686275f;
            BackGround.GetComponent<Image>().color = bgColor;
        } while (1.0f > bgColor.a);
        // The result scene load is requested before End fills the result panel.
        Singleton<LoadSceneMgr>.Instance.LoadScene("ResultPage");

        End();
    }

    // Text 흰색 지우기
    IEnumerator FadeOutText(GameObject ObjText,float fSeconds)
    {
        // Waits one second, then lowers the text alpha by 0.003921569 per step. From full alpha
        // this takes about 255 steps, and since each wait yields at least one frame, the fade
        // spans roughly that many frames rather than 0.255 seconds.
        yield return new WaitForSecondsRealtime(1.0f);

        Color miss_color;
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.001f);

            // A destroyed text object ends the coroutine without calling End.
            if (ObjText == null)
                yield break;
            miss_color = ObjText.GetComponent<Text>().color;
            miss_color.a -= 0.003921569f;
            ObjText.GetComponent<Text>().color = miss_color;

            if (0 >= miss_color.a)
            {
                // Alpha is restored to 1 once it reaches zero, so the same text is visible again
                // if reused, and End then shows the results.
                miss_color.a = 1.0f;
                ObjText.GetComponent<Text>().color = miss_color;
                break;
            }
        }

        End();

    }

    #endregion
}
