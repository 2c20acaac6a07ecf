/*
 * Runs a name-entry page with a phone-style multi-tap keypad. It is driven both by pointer clicks
 * mapped from world positions and by arcade keys that move a highlight over fifteen tab positions.
 * Each handler sets the selection field, then AddName or the backspace, space or cube handler
 * edits the shared name string and the InputField text together. NumberPadScale and MoveSelectTab
 * then redraw the enlarged button and the highlight frame from that selection. The bNumber flags
 * and the cycle counter carry state between presses, so pressing the same key again replaces the
 * last character instead of appending. Confirm writes the name into Game_Mgr's shooter data and
 * loads the Game scene, while Back only requests the page-1 state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page2 : MonoBehaviour
{
    /// <summary>
    /// Num1 to Num9, then BackSpace, Num0 and Space, form rows of three (1-3, 4-6, 7-9, 10-12),
    /// which is why up and down move by 3. Each value minus 1 is the Btn_NumberPad index: Num1 is
    /// 0, BackSpace 9, Num0 10 and Space 11.
    /// </summary>
    private enum SELECTTAB {
        SELECTTAB_Cube = 0,
        SELECTTAB_Num1,
        SELECTTAB_Num2,
        SELECTTAB_Num3,
        SELECTTAB_Num4,
        SELECTTAB_Num5,
        SELECTTAB_Num6,
        SELECTTAB_Num7,
        SELECTTAB_Num8,
        SELECTTAB_Num9,
        SELECTTAB_BackSpace,
        SELECTTAB_Num0,
        SELECTTAB_Space,
        SELECTTAB_Back,
        SELECTTAB_Confirm
    }

    /// <summary>
    /// Currently highlighted tab. Arcade moves, Back and Confirm clicks, and every keypad handler
    /// write it before MoveSelectTab draws the highlight.
    /// </summary>
    private SELECTTAB eSelect = SELECTTAB.SELECTTAB_Back;
    /// <summary>
    /// Tab whose pad button NumberPadScale last enlarged, so that button can be returned to normal
    /// size when the selection changes.
    /// </summary>
    private SELECTTAB eOldSelect = SELECTTAB.SELECTTAB_Back;

    /// <summary>
    /// Name assembled by the keypad. AddName, BackSpace and Cube rewrite it together with the
    /// InputField text, but Space writes only the field text, so the two can differ until
    /// NameChange copies the field back.
    /// </summary>
    private string str_Name = "";

    /// <summary>
    /// Set by Initialize so that the first NameChange with text leaves str_Name empty, which keeps
    /// the random placeholder out of it.
    /// </summary>
    private bool m_bStartInput;

    /// <summary>
    /// Characters each key reaches, in key order. Num1 has index 0 only. Num2 to Num6 have four
    /// entries each (three letters, then the digit), Num7 and Num9 have five, and Num8 has four.
    /// Num0 has '.' and '0' at 35-36, and index 37 is the space that Button_Space appends.
    /// </summary>
    private char[] chars = new char[38] { '1', 'A', 'B', 'C', '2', 'D', 'E', 'F', '3' ,'G', 'H', 'I', '4'
        , 'J', 'K', 'L', '5', 'M', 'N', 'O', '6', 'P','Q','R','S','7','T','U','V','8',
        'W','X','Y','Z','9','.','0',' ' };

    /// <summary>
    /// One flag per digit key: Num1 is slot 0 through Num9 at slot 8, and Num0 is slot 9. At most
    /// one is true, marking the key whose character ends the name, so the next press of that key
    /// cycles instead of appending.
    /// </summary>
    private bool[] bNumber;
    /// <summary>
    /// Position in the current key's character cycle, added to that key's base index in chars.
    /// </summary>
    private int iNumberPadCount;

    /// <summary>
    /// Initialize and Button_Cube pick from these with Random.Range. Its int upper bound is
    /// exclusive, so any entry can be chosen.
    /// </summary>
    private string[] randomName = new string[26] { "ALPHA", "BRAVO", "CHARLIE", "DELTA", "ECHO", "FOXTROT", "GOLF", "HOTEL", "INDIA", "JULIET", "KILO", "LIMA",
        "MIKE", "NOVEMBER", "OSCAR", "PAPA", "QUEBEC", "ROMEO", "SIERRA", "TANGO", "UNIFORM", "VICTOR", "WHISKEY", "X.RAY", "YANKEE", "ZULU" };
    /// <summary>
    /// Rich-text tags that NameChange wraps around the last character of the shown name.
    /// </summary>
    private string[] lastTextColor = new string[2] { "<color=#BFFF55>", "</color>" };

    [SerializeField] GameObject Text_ShowName;
    [SerializeField] Text Change_Text;
    [SerializeField] GameObject Input_Name;
    [SerializeField] GameObject Btn_Cube;
    [SerializeField] GameObject[] Btn_NumberPad;
    [SerializeField] GameObject Btn_Back;
    [SerializeField] GameObject Btn_Confirm;
    [SerializeField] GameObject Btn_ShowName;

    [SerializeField] GameObject Img_ButtonSelect;
    [SerializeField] GameObject Img_CubeSelect;

    /// <summary>
    /// Resets the page each time it is shown: visible at the origin, highlight on Confirm, no key
    /// flags, and a random name in the field while str_Name stays empty.
    /// </summary>
    public void Initialize()
    {
        this.gameObject.SetActive(true);
        this.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

        eSelect = SELECTTAB.SELECTTAB_Confirm;
        // Differs from eSelect so the following NumberPadScale call gets past its early return and
        // records Confirm as the old selection.
        eOldSelect = SELECTTAB.SELECTTAB_Back;
        NumberPadScale();

        Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Confirm, 12, 12);
        Img_CubeSelect.SetActive(false);

        bNumber = new bool[10];
        System.Array.Clear(bNumber, 0, bNumber.Length);

        int rand = Random.Range(0, this.randomName.Length);
        m_bStartInput = true;
        str_Name = "";
        // The random name only fills the field. str_Name is still empty, so Button_Confirm falls
        // back to the field text, and the first keypad entry builds from the empty str_Name and
        // replaces the placeholder.
        Input_Name.GetComponent<InputField>().text = randomName[rand];
        Input_Name.GetComponent<InputField>().caretPosition = 10;
    }

    /// <summary>
    /// Leaves the page: clears the UI-sound flag, destroys every spawned click bullet, empties the
    /// shared list and hides the page.
    /// </summary>
    public void Release()
    {
        Game_Mgr.bUISound = false;

        foreach (GameObject Bullet in Game_Mgr.BulletList)
        {
            Destroy(Bullet);
        }
        // The loop only destroys the objects; the list is emptied here so it keeps no references
        // to them.
        Game_Mgr.BulletList.RemoveAll((x) => true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a pointer press at a world position. A bullet that fades over 0.5 seconds is spawned
    /// every time, then a hit on a named UI object is routed to that button's delayed click.
    /// </summary>
    public void OnClickEvent(Vector3 worldpos)
    {
        GameObject pushObj = Game_Mgr.GetUIName(worldpos);

        GameObject bulletObj = Game_Mgr.CreateBullet(this.gameObject.transform, worldpos);
        StartCoroutine(Singleton<IEnumerators>.Instance.FadeOutCoroutine(bulletObj, 0.5f, true));

        if (pushObj != null)
        {
            if (pushObj.name.Equals("Cube"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Cube));
                return;
            }

            // Names containing Num must have a digit as their sixth character, or int.Parse
            // throws. Digit 0 maps to pad index 10 and digits 1-9 map to 0-8, so 5 gives 4.
            if (pushObj.name.Contains("Num"))
            {
                int pushNum = int.Parse(pushObj.name.Substring(5, 1));
                if (pushNum == 0)
                {
                    pushNum = 10;
                }
                else
                {
                    pushNum -= 1;
                }

                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_NumberPad[pushNum]));
                return;
            }

            // BackSpace and Space sit at pad indices 9 and 11, on either side of Num0 at 10.
            if (pushObj.name.Equals("BackSpace"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_NumberPad[9]));
                return;
            }

            if (pushObj.name.Equals("Space"))
            {
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_NumberPad[11]));
                return;
            }

            if (pushObj.name.Equals("Back"))
            {
                // The highlight moves before the delayed click fires.
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_Back);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Back));
                return;
            }

            if (pushObj.name.Equals("Confirm"))
            {
                MoveButtonSelect((int)SELECTTAB.SELECTTAB_Confirm);
                StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(Btn_Confirm));
                return;
            }

            // ShowName opens the text field directly instead of triggering a button.
            if (pushObj.name.Equals("ShowName"))
            {
                Input_Name.GetComponent<InputField>().ActivateInputField();
                return;
            }
        }

        // Reached only when nothing matched, since every match returns. A miss plays the miss
        // sound unless bUISound is set, in which case the flag is consumed instead.
        if (!Game_Mgr.bUISound)
        {
            SoundMgr.Instance.Play_UIsound(SoundMgr.eUI_SOUND.eUI_SOUND_MISS);
        }
        else
        {
            Game_Mgr.bUISound = false;
        }
    }

    /// <summary>
    /// Handles one arcade input string. L, R, U and D move the selection, M toggles the text
    /// field's focus, and S activates the selected tab and plays the UI sound; afterwards the pad
    /// scale and highlight are redrawn from the new selection.
    /// </summary>
    public void OnArcadePush(string keys)
    {
        // Num1 and Num4 go left to the cube, while Num7 and BackSpace go to Confirm and Confirm
        // goes to Back. Left on the cube opens the text field, and Back stays put.
        if (keys == "L")
        {
            switch (eSelect)
            {
                case SELECTTAB.SELECTTAB_Cube:
                    Input_Name.GetComponent<InputField>().ActivateInputField();
                    break;
                case SELECTTAB.SELECTTAB_Num1:
                    eSelect = SELECTTAB.SELECTTAB_Cube;
                    break;
                case SELECTTAB.SELECTTAB_Num4:
                    eSelect = SELECTTAB.SELECTTAB_Cube;
                    break;
                case SELECTTAB.SELECTTAB_Num7:
                    eSelect = SELECTTAB.SELECTTAB_Confirm;
                    break;
                case SELECTTAB.SELECTTAB_Num2:
                case SELECTTAB.SELECTTAB_Num3:
                case SELECTTAB.SELECTTAB_Num5:
                case SELECTTAB.SELECTTAB_Num6:
                case SELECTTAB.SELECTTAB_Num8:
                case SELECTTAB.SELECTTAB_Num9:
                case SELECTTAB.SELECTTAB_Num0:
                case SELECTTAB.SELECTTAB_Space:
                    eSelect--;
                    break;
                case SELECTTAB.SELECTTAB_Confirm:
                    eSelect = SELECTTAB.SELECTTAB_Back;
                    break;
                case SELECTTAB.SELECTTAB_BackSpace:
                    eSelect = SELECTTAB.SELECTTAB_Confirm;
                    break;
            }
        }

        // Right steps one column within the first two columns, the cube enters the grid at Num4,
        // Back goes to Confirm and Confirm goes to BackSpace. The right column (Num3, Num6, Num9,
        // Space) does not move.
        if (keys == "R")
        {
            switch (eSelect)
            {
                case SELECTTAB.SELECTTAB_Num1:
                case SELECTTAB.SELECTTAB_Num2:
                case SELECTTAB.SELECTTAB_Num4:
                case SELECTTAB.SELECTTAB_Num5:
                case SELECTTAB.SELECTTAB_Num7:
                case SELECTTAB.SELECTTAB_Num8:
                case SELECTTAB.SELECTTAB_BackSpace:
                case SELECTTAB.SELECTTAB_Num0:
                    eSelect++;
                    break;
                case SELECTTAB.SELECTTAB_Back:
                    eSelect = SELECTTAB.SELECTTAB_Confirm;
                    break;
                case SELECTTAB.SELECTTAB_Confirm:
                    eSelect = SELECTTAB.SELECTTAB_BackSpace;
                    break;
                case SELECTTAB.SELECTTAB_Cube:
                    eSelect = SELECTTAB.SELECTTAB_Num4;
                    break;
            }
        }

        // Up and down step one row of three. For example, Num0 (11) up gives Num8 (8), and Num9
        // (9) down gives Space (12); the top row ignores up and the bottom row ignores down.
        if (keys == "U")
        {
            switch (eSelect)
            {
                case SELECTTAB.SELECTTAB_Num4:
                case SELECTTAB.SELECTTAB_Num5:
                case SELECTTAB.SELECTTAB_Num6:
                case SELECTTAB.SELECTTAB_Num7:
                case SELECTTAB.SELECTTAB_Num8:
                case SELECTTAB.SELECTTAB_Num9:
                case SELECTTAB.SELECTTAB_BackSpace:
                case SELECTTAB.SELECTTAB_Num0:
                case SELECTTAB.SELECTTAB_Space:
                    eSelect -= 3;
                    break;
            }
        }
        else if (keys == "D")
        {
            switch (eSelect)
            {
                case SELECTTAB.SELECTTAB_Num1:
                case SELECTTAB.SELECTTAB_Num2:
                case SELECTTAB.SELECTTAB_Num3:
                case SELECTTAB.SELECTTAB_Num4:
                case SELECTTAB.SELECTTAB_Num5:
                case SELECTTAB.SELECTTAB_Num6:
                case SELECTTAB.SELECTTAB_Num7:
                case SELECTTAB.SELECTTAB_Num8:
                case SELECTTAB.SELECTTAB_Num9:
                    eSelect += 3;
                    break;
            }
        }
        else if (keys == "M")
        {
            if (Input_Name.GetComponent<InputField>().isFocused)
            {
                Input_Name.GetComponent<InputField>().DeactivateInputField();
            }
            else
            {
                Input_Name.GetComponent<InputField>().ActivateInputField();
            }
        }
        else if (keys == "S")
        {
            switch (eSelect)
            {
                case SELECTTAB.SELECTTAB_Cube:
                    Button_Cube();
                    break;
                case SELECTTAB.SELECTTAB_Num1:
                    Button_Num1();
                    break;
                case SELECTTAB.SELECTTAB_Num2:
                    Button_Num2();
                    break;
                case SELECTTAB.SELECTTAB_Num3:
                    Button_Num3();
                    break;
                case SELECTTAB.SELECTTAB_Num4:
                    Button_Num4();
                    break;
                case SELECTTAB.SELECTTAB_Num5:
                    Button_Num5();
                    break;
                case SELECTTAB.SELECTTAB_Num6:
                    Button_Num6();
                    break;
                case SELECTTAB.SELECTTAB_Num7:
                    Button_Num7();
                    break;
                case SELECTTAB.SELECTTAB_Num8:
                    Button_Num8();
                    break;
                case SELECTTAB.SELECTTAB_Num9:
                    Button_Num9();
                    break;
                case SELECTTAB.SELECTTAB_BackSpace:
                    Button_BackSpace();
                    break;
                case SELECTTAB.SELECTTAB_Num0:
                    Button_Num0();
                    break;
                case SELECTTAB.SELECTTAB_Space:
                    Button_Space();
                    break;
                case SELECTTAB.SELECTTAB_Back:
                    Button_Back();
                    break;
                case SELECTTAB.SELECTTAB_Confirm:
                    Button_Confirm();
                    break;
            }
            Game_Mgr.PlayUISound();
        }

        // For S the handler has already redrawn, so this NumberPadScale call returns early because
        // eOldSelect already matches.
        NumberPadScale();
        MoveSelectTab();
    }

    /// <summary>
    /// Moves the Img_ButtonSelect frame onto the button for eSelect, always passing 12 and 12. The
    /// cube uses its parent object and also shows Img_CubeSelect, which every other tab hides.
    /// </summary>
    public void MoveSelectTab()
    {
        switch (eSelect)
        {
            case SELECTTAB.SELECTTAB_Cube:
                Img_CubeSelect.SetActive(true);
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Cube.transform.parent.gameObject, 12, 12);
                break;
            case SELECTTAB.SELECTTAB_Num1:
            case SELECTTAB.SELECTTAB_Num2:
            case SELECTTAB.SELECTTAB_Num3:
            case SELECTTAB.SELECTTAB_Num4:
            case SELECTTAB.SELECTTAB_Num5:
            case SELECTTAB.SELECTTAB_Num6:
            case SELECTTAB.SELECTTAB_Num7:
            case SELECTTAB.SELECTTAB_Num8:
            case SELECTTAB.SELECTTAB_Num9:
            case SELECTTAB.SELECTTAB_BackSpace:
            case SELECTTAB.SELECTTAB_Num0:
            case SELECTTAB.SELECTTAB_Space:
                // Pad tabs map to Btn_NumberPad by subtracting 1, so Space (12) gives index 11.
                int iSelect = (int)eSelect - 1;
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_NumberPad[iSelect], 12, 12);
                break;
            case SELECTTAB.SELECTTAB_Back:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Back, 12, 12);
                break;
            case SELECTTAB.SELECTTAB_Confirm:
                Game_Mgr.ButtonSelected(Img_ButtonSelect, Btn_Confirm, 12, 12);
                break;
        }

        if (eSelect != SELECTTAB.SELECTTAB_Cube)
        {
            Img_CubeSelect.SetActive(false);
        }
    }
    #region Number_Touch
    /// <summary>
    /// Plays the cube animation and replaces the whole name with a random entry in both str_Name
    /// and the field. It clears the key flags so the next key appends.
    /// </summary>
    public void Button_Cube()
    {
        eSelect = SELECTTAB.SELECTTAB_Cube;
        Btn_Cube.GetComponent<Animator>().Play("CubeAction");
        int rand = Random.Range(0, this.randomName.Length);
        str_Name = randomName[rand];
        Input_Name.GetComponent<InputField>().text = str_Name;
        System.Array.Clear(bNumber, 0, bNumber.Length);

        MoveSelectTab();
    }
    /// <summary>
    /// Each digit handler selects its tab, lets AddName append or cycle that key's character, then
    /// redraws the scale and the highlight.
    /// </summary>
    public void Button_Num1()
    {
        eSelect = SELECTTAB.SELECTTAB_Num1;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num2()
    {
        eSelect = SELECTTAB.SELECTTAB_Num2;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num3()
    {
        eSelect = SELECTTAB.SELECTTAB_Num3;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num4()
    {
        eSelect = SELECTTAB.SELECTTAB_Num4;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num5()
    {
        eSelect = SELECTTAB.SELECTTAB_Num5;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num6()
    {
        eSelect = SELECTTAB.SELECTTAB_Num6;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num7()
    {
        eSelect = SELECTTAB.SELECTTAB_Num7;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num8()
    {
        eSelect = SELECTTAB.SELECTTAB_Num8;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num9()
    {
        eSelect = SELECTTAB.SELECTTAB_Num9;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    /// <summary>
    /// Drops the last character of str_Name and re-marks the key that produced the new last
    /// character, with its cycle position, so the next press of that key cycles it.
    /// </summary>
    public void Button_BackSpace()
    {
        eSelect = SELECTTAB.SELECTTAB_BackSpace;

        // All flags clear first. If no character remains, or the new last character is a space,
        // none is marked and the next key appends.
        for (int i = 0; i < bNumber.Length; ++i)
        {
            bNumber[i] = false;
        }

        // A single character leaves an empty name, and the field is emptied directly.
        if (1 == str_Name.Length)
        {
            str_Name = str_Name.Substring(0, str_Name.Length - 1);
            Input_Name.GetComponent<InputField>().text = "";
        }
        else if (1 < str_Name.Length)
        {
            str_Name = str_Name.Substring(0, str_Name.Length - 1);
            Input_Name.GetComponent<InputField>().text = str_Name;

            // Looks up the new last character in chars to recover which key produced it.
            string checkTextLast = str_Name.Substring(str_Name.Length - 1);
            for (int i = 0; i < chars.Length; ++i)
            {
                if (checkTextLast.Equals(chars[i].ToString()))
                {
                    // Reverses the chars layout. For example, 'B' at index 2 gives 0.5, ceil 1,
                    // which is key slot 1 (Num2) with cycle (2-1)%4 = 1. The adjustments below
                    // handle the five-entry groups: index 25 ('7') gives 6.25 and stays on slot 6,
                    // index 29 ('8') gives 7.25 and stays on slot 7, and indices 33-34 give
                    // 8.25-8.5 and stay on slot 8.
                    float iSelect = (float)i / 4;
                    if (6.25f == iSelect || 7.25f == iSelect)
                    {
                        iSelect = (int)iSelect;
                    }
                    else if (8.5 >= iSelect && 8 < iSelect)
                    {
                        iSelect = 8;
                    }
                    else
                    {
                        iSelect = Mathf.CeilToInt(iSelect);
                    }

                    // Index 37, the space, gives 9.25, which ceils to 10 and matches no key, so
                    // nothing is marked.
                    if (10 == iSelect)
                    {
                        break;
                    }
                    bNumber[(int)iSelect] = true;

                    // Cycle position is the index minus the key's first index in chars. Num7
                    // starts at 21 ('R' at 23 gives 22%5 = 2), Num8 at 26, Num9 at 30, and Num0 at
                    // 35, where (35+1)%2 is 0.
                    if (6 == iSelect)
                    {
                        iNumberPadCount = (i - 1) % 5;
                    }
                    else if (7 == iSelect)
                    {
                        iNumberPadCount = (i - 2) % 4;
                    }
                    else if (8 == iSelect)
                    {
                        iNumberPadCount = i % 5;
                    }
                    else if (9 == iSelect)
                    {
                        iNumberPadCount = (i + 1) % 2;
                    }
                    else
                    {
                        // For Num2 to Num6 the first entry sits at 1, 5, 9, 13 or 17, so (i-1)%4
                        // is the position. For '1' at index 0 this gives -1, because C# remainder
                        // keeps the dividend's sign, and the next Num1 press steps it to 0.
                        iNumberPadCount = (i - 1) % 4;
                    }
                    break;
                }
            }
        }
        else if (0 == str_Name.Length)
        {
            str_Name = "";
            Input_Name.GetComponent<InputField>().text = "";
        }

        NumberPadScale();
        MoveSelectTab();
    }

    public void Button_Num0()
    {
        eSelect = SELECTTAB.SELECTTAB_Num0;
        AddName(eSelect);
        NumberPadScale();
        MoveSelectTab();
    }

    /// <summary>
    /// Adds a space to the field only while str_Name has fewer than 8 characters; str_Name itself
    /// is not updated here. Clearing the flags sends the next key press down AddName's append path.
    /// </summary>
    public void Button_Space()
    {
        eSelect = SELECTTAB.SELECTTAB_Space;
        if (8 > str_Name.Length)
        {
            Input_Name.GetComponent<InputField>().text = str_Name + chars[37];
        }

        for (int i = 0; i < bNumber.Length; ++i)
        {
            bNumber[i] = false;
        }
        NumberPadScale();
        MoveSelectTab();
    }
    #endregion Number_Touch

    /// <summary>
    /// Appends or cycles the character for a digit key. The index in chars is iNumberSelect * 4 +
    /// _iNumber + iNumberPadCount, where the count runs from 0 to _iMaxCount. For Num9, 7*4+2 = 30
    /// and counts 0-4 give W, X, Y, Z, 9.
    /// </summary>
    private void AddName(SELECTTAB Select)
    {
        // _iSelect is the key's bNumber slot (Num1 is 0 through Num9 at 8). iNumberSelect is one
        // less than that slot and is scaled by 4 in the index.
        int iNumberSelect = (int)Select - 2;
        int _iSelect = (int)Select - 1;
        int _iMaxCount = 0;
        int _iNumber = 0;

        switch (Select)
        {
            // Num1 would give -1 here, so it is forced to 0. With _iMaxCount 0 its only character
            // is '1'.
            case SELECTTAB.SELECTTAB_Num1:
                iNumberSelect = 0;
                break;
            case SELECTTAB.SELECTTAB_Num2:
                _iMaxCount = 3;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num3:
                _iMaxCount = 3;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num4:
                _iMaxCount = 3;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num5:
                _iMaxCount = 3;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num6:
                _iMaxCount = 3;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num7:
                _iMaxCount = 4;
                _iNumber = 1;
                break;
            case SELECTTAB.SELECTTAB_Num8:
                _iMaxCount = 3;
                _iNumber = 2;
                break;
            case SELECTTAB.SELECTTAB_Num9:
                _iMaxCount = 4;
                _iNumber = 2;
                break;
            // Num0 (value 11) comes after BackSpace, so both values step down one. That gives slot
            // 9 and base 8*4+3 = 35, which yields '.' and then '0'.
            case SELECTTAB.SELECTTAB_Num0:
                iNumberSelect--;
                _iSelect--;
                _iMaxCount = 1;
                _iNumber = 3;
                break;
        }

        // Same key pressed again, with a character to replace: step the cycle, wrap to 0 past
        // _iMaxCount, and replace the last character.
        if (bNumber[_iSelect] && 0 < Input_Name.GetComponent<InputField>().text.Length)
        {
            iNumberPadCount++;
            if (_iMaxCount < iNumberPadCount)
            {
                iNumberPadCount = 0;
            }

            Input_Name.GetComponent<InputField>().text = Input_Name.GetComponent<InputField>().text.Substring(0, Input_Name.GetComponent<InputField>().text.Length - 1);
            // Example: Num2 pressed repeatedly gives counts 0, 1, 2, 3, which select A, B, C and
            // '2'. A fifth press wraps back to A.
            Input_Name.GetComponent<InputField>().text += chars[iNumberSelect * 4 + _iNumber + (iNumberPadCount)];

            str_Name = Input_Name.GetComponent<InputField>().text;
        }
        else
        {
            // A different key, or an empty field: mark only this key, restart its cycle at 0 and
            // append the key's first character to str_Name.
            bNumber[_iSelect] = true;
            iNumberPadCount = 0;
            for (int i = 0; i < bNumber.Length; ++i)
            {
                if (_iSelect != i)
                {
                    bNumber[i] = false;
                }
            }

            // The field's last character is cut when it holds 8 or more, but the next line
            // rebuilds the text from str_Name, so the final length follows str_Name.
            if (8 <= Input_Name.GetComponent<InputField>().text.Length)
            {
                Input_Name.GetComponent<InputField>().text = Input_Name.GetComponent<InputField>().text.Substring(0, Input_Name.GetComponent<InputField>().text.Length - 1);
            }

            Input_Name.GetComponent<InputField>().text = str_Name + chars[iNumberSelect * 4 + _iNumber + (iNumberPadCount)];
            str_Name = Input_Name.GetComponent<InputField>().text;
        }
    }

    /// <summary>
    /// Only sets Game_Mgr's requested state to page 1; nothing on this page is released here.
    /// </summary>
    public void Button_Back()
    {
        Game_Mgr.eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE1;
    }

    /// <summary>
    /// Uses str_Name when it has text. Otherwise it falls back to the field text, which holds the
    /// random placeholder after Initialize, and uses GUEST when the field is empty or contains
    /// GUEST. The name is stored before the Game scene load starts and page 3 is requested.
    /// </summary>
    public void Button_Confirm()
    {
        if (0 >= str_Name.Length)
        {
            if (Input_Name.GetComponent<InputField>().text.Length == 0)
            {
                str_Name = "GUEST";
            }
            else if(Input_Name.GetComponent<InputField>().text.Contains("GUEST"))
            {
                str_Name = "GUEST";
            }
            else
            {
                str_Name = Input_Name.GetComponent<InputField>().text;
            }
        }
        Game_Mgr.tShooterData.Name = str_Name;
        Singleton<LoadSceneMgr>.Instance.LoadScene("Game");
        Game_Mgr.eNewGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE3;
    }

    /// <summary>
    /// Enlarges the pad button for eSelect to 1.1 and returns the previous one to 1. Indices
    /// outside the pad are skipped: the cube gives -1, and Back and Confirm give 12 and 13.
    /// </summary>
    private void NumberPadScale()
    {
        int iSelect = (int)eSelect - 1;
        int iOldSelect = (int)eOldSelect - 1;

        // An unchanged selection returns at once, so callers can invoke this twice in a row
        // without effect.
        if (iSelect == iOldSelect)
        {
            return;
        }
        else
        {
            eOldSelect = eSelect;
        }

        if (-1 != iOldSelect && Btn_NumberPad.Length > iOldSelect)
        {
            Btn_NumberPad[iOldSelect].transform.localScale = Vector3.one;
        }

        if (Btn_NumberPad.Length > iSelect && -1 < iSelect)
        {
            Btn_NumberPad[iSelect].transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
    }

    /// <summary>
    /// Mirrors the field into Text_ShowName with only the last character wrapped in the color tags.
    /// ALPHA, for example, shows ALPH plainly and A in color.
    /// </summary>
    public void NameChange()
    {
        if (Input_Name.GetComponent<InputField>().text.Length == 0)
        {
            Text_ShowName.GetComponent<Text>().text = "";
        }
        else
        {
            Text_ShowName.GetComponent<Text>().text = Input_Name.GetComponent<InputField>().text.Substring(0, Input_Name.GetComponent<InputField>().text.Length - 1) + string.Format("{0}{1}{2}",
            lastTextColor[0], Input_Name.GetComponent<InputField>().text[Input_Name.GetComponent<InputField>().text.Length - 1], lastTextColor[1]);

            // The first non-empty call after Initialize only clears the flag, so the random
            // placeholder does not become str_Name. Later calls copy the field text into it.
            if (m_bStartInput)
            {
                m_bStartInput = false;
            }
            else
            {
                str_Name = Input_Name.GetComponent<InputField>().text;
            }
        }
    }

    /// <summary>
    /// Takes a SELECTTAB value as an int, such as 14 for Confirm, and redraws only the highlight;
    /// the pad scale is left unchanged.
    /// </summary>
    public void MoveButtonSelect(int iSelectTab)
    {
        eSelect = (SELECTTAB)iSelectTab;
        MoveSelectTab();
    }
}
