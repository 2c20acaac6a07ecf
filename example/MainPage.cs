// The host's part for the first scene, MainPage: one root "Game_Mgr" holding the cameras, the
// canvas with every page and dialog, the Charactor, the sound managers and the EventSystem. Where
// the Unity editor would hold the scene file, this builds its objects in code, sets the fields the
// scripts read and wires the buttons. UI objects are placed at screen pixels (x from the left, y
// from the bottom): the canvas is built with its centre at the screen's centre, one unit a pixel,
// and from the first frame on the engine keeps it in front of the main camera, which draws it.
// Buttons stand apart so shots can hit them.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Setup;

public static class MainPage
{
    const float W = 1080, H = 1920, CX = 540, CY = 960;

    // Host.Build semantics: the scene's objects get Awake and OnEnable once all of them stand.
    public static void Build()
    {
        var root = new GameObject("Game_Mgr");
        Game_Mgr mgr = root.AddComponent<Game_Mgr>();
        Set(mgr, "UICamera", Node(root.transform, "UICamera").AddComponent<Camera>());
        BuildCharactor(root.transform, mgr);

        GameObject canvas = UI(root.transform, "Canvas", CX, CY, W, H);
        mgr.m_canvas = canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        Transform c = canvas.transform;
        mgr.page1 = BuildPage1(c);
        mgr.page2 = BuildPage2(c);
        mgr.page3 = BuildPage3(c, mgr);
        mgr.SlideMenu = BuildSlideMenu(c);
        BuildDamageScreens(c, mgr.getDamage);
        mgr.DialogPage = BuildDialog(c, mgr.page3);
        mgr.RotateSMT_Notice = UI(c, "RotateSMT_Notice", CX, 1500, 900, 120);
        Label(mgr.RotateSMT_Notice.transform, "Text", CX, 1500, 900, 120, "Turn the screen upright");
        mgr.Page_Load = Img(c, "Page_Load", CX, CY, W, H, raycast: true).gameObject;   // covers the pages while it loads
        Label(mgr.Page_Load.transform, "Text", CX, CY, 600, 120, "LOADING...");
        mgr.img_Cursor = Img(c, "Img_Cursor", CX, CY, 64, 64);
        Label(mgr.img_Cursor.transform, "Text", CX, CY, 64, 64, "+");

        BuildSound(root.transform);
        GameObject events = Node(root.transform, "EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<CustomInputModule>();
    }

    #region Helpers
    static GameObject Node(Transform parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    // A UI object centred at screen pixel (x, y), w by h pixels.
    static GameObject UI(Transform parent, string name, float x, float y, float w, float h, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        g.transform.position = new Vector3(x, y, 0);
        ((RectTransform)g.transform).sizeDelta = new Vector2(w, h);
        g.SetActive(active);
        return g;
    }

    static GameObject Page(Transform canvas, string name) => UI(canvas, name, CX, CY, W, H, false);

    // Images catch shots only when asked: markers, overlays and bullets never do.
    static Image Img(Transform parent, string name, float x, float y, float w, float h, bool active = true, bool raycast = false)
    {
        Image image = UI(parent, name, x, y, w, h, active).AddComponent<Image>();
        image.raycastTarget = raycast;
        return image;
    }

    static Text Label(Transform parent, string name, float x, float y, float w, float h, string text, bool active = true)
    {
        Text label = UI(parent, name, x, y, w, h, active).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    // A button: its Image catches the shot (the scripts look the button up by its name), its
    // label is a child Text.
    static GameObject Btn(Transform parent, string name, float x, float y, float w, float h, string text, UnityAction onClick, bool active = true)
    {
        GameObject g = UI(parent, name, x, y, w, h, active);
        g.AddComponent<Image>();
        Button button = g.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        Label(g.transform, "Text", x, y, w, h, text);
        return g;
    }

    static Animator Animator(GameObject g, params AnimationClip[] clips)
    {
        Animator animator = g.AddComponent<Animator>();
        animator.clips.AddRange(clips);
        return animator;
    }

    static AudioClip[] Clips(Type sounds) => Array.ConvertAll(Enum.GetNames(sounds), n => new AudioClip(n));

    static AudioSource Source(Transform parent, string name) => Node(parent, name).AddComponent<AudioSource>();
    #endregion

    // The player: the camera (MainCamera) rides on it; CameraMove walks it through its waypoints,
    // CameraFocusONTarget turns it, and its collider is what the missiles hit.
    static void BuildCharactor(Transform parent, Game_Mgr mgr)
    {
        GameObject charactor = Node(parent, "Charactor");
        charactor.tag = "Charactor";
        charactor.transform.localPosition = new Vector3(0, 1.6f, 0);
        Rigidbody body = charactor.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        BoxCollider box = charactor.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 1.8f, 0.6f);
        box.center = new Vector3(0, -0.7f, 0);

        CameraMove move = charactor.AddComponent<CameraMove>();
        move.Charactor = charactor;
        move.originPos = charactor.transform.localPosition;
        move.originAngle = Vector3.zero;
        // One waypoint for each MovingCam of TargetMgr (the opening and four stage moves).
        move.charactor_pos = new Vector3[5];
        for (int i = 0; i < 5; i++) move.charactor_pos[i] = move.originPos + new Vector3(0, 0, 3f * (i + 1));
        mgr.cameraMove = move;
        mgr.getDamage = charactor.AddComponent<GetDamage>();
        charactor.AddComponent<ShakeHead>();
        charactor.AddComponent<CameraFocusONTarget>();
        charactor.AddComponent<ClearText>();

        GameObject camera = Node(charactor.transform, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Where a gunman's missed shots fly: past the camera's left, right and top.
        mgr.MissPos = new GameObject[3];
        Vector3[] miss = { new Vector3(-0.8f, 0.1f, 0.6f), new Vector3(0.8f, 0.2f, 0.6f), new Vector3(0.2f, 0.7f, 0.6f) };
        for (int i = 0; i < 3; i++)
        {
            mgr.MissPos[i] = Node(camera.transform, "MissPos (" + i + ")");
            mgr.MissPos[i].transform.localPosition = miss[i];
        }
    }

    // The title: Start, GameRule and CP in a column (U/D), the rules page with Lang and Close in a
    // row (L/R). The rules page covers the title, so a shot on it hits no title button.
    static Page1 BuildPage1(Transform canvas)
    {
        GameObject page = Page(canvas, "Page1");
        Page1 p = page.AddComponent<Page1>();
        Transform t = page.transform;
        Set(p, "Btn_Start", Btn(t, "Btn_Start", CX, 1000, 400, 140, "START", p.Button_Start));
        Set(p, "Btn_Open_Rulepage", Btn(t, "Btn_GameRule", CX, 800, 400, 140, "GAME RULE", p.Button_OpenRulePage));
        Set(p, "Btn_CP", Btn(t, "Btn_CP", CX, 600, 400, 140, "CP", p.Button_CP));

        GameObject rules = Img(t, "Game_Rule_Page", CX, CY, W, H, false, raycast: true).gameObject;
        Set(p, "Game_Rule_Page", rules);
        Set(p, "Game_Rule_KR", Label(rules.transform, "Game_Rule_KR", CX, 1100, 900, 900, "게임 규칙").gameObject);
        Set(p, "Game_Rule_EN", Label(rules.transform, "Game_Rule_EN", CX, 1100, 900, 900, "Game rules", false).gameObject);
        Set(p, "Btn_LangChange", Btn(rules.transform, "Btn_Lang", 340, 300, 360, 140, "KOR / ENG", p.Button_LanguageChange));
        Set(p, "Btn_Close", Btn(rules.transform, "Btn_Close", 740, 300, 360, 140, "CLOSE", p.Button_Notice_Close));
        Set(p, "Img_ButtonSelect", Img(t, "Img_ButtonSelect", CX, 1000, 412, 152).gameObject);
        return p;
    }

    // Name entry: a phone keypad (3 columns: 1-9, then BackSpace, 0, Space), the Cube left of it,
    // Back and Confirm below, and the name above on the ShowName button over the name field.
    static Page2 BuildPage2(Transform canvas)
    {
        GameObject page = Page(canvas, "Page2");
        Page2 p = page.AddComponent<Page2>();
        Transform t = page.transform;

        GameObject field = UI(t, "Input_Name", CX, 1450, 800, 160);
        InputField input = field.AddComponent<InputField>();
        input.onValueChanged.AddListener(_ => p.NameChange());
        Set(p, "Input_Name", field);
        GameObject showName = Btn(t, "ShowName", CX, 1450, 800, 160, "", input.ActivateInputField);
        Set(p, "Btn_ShowName", showName);
        Set(p, "Text_ShowName", showName.transform.GetChild(0).gameObject);

        string[] keys = { "1", "2 ABC", "3 DEF", "4 GHI", "5 JKL", "6 MNO", "7 PQRS", "8 TUV", "9 WXYZ" };
        UnityAction[] handlers = { p.Button_Num1, p.Button_Num2, p.Button_Num3, p.Button_Num4, p.Button_Num5, p.Button_Num6, p.Button_Num7, p.Button_Num8, p.Button_Num9 };
        var pad = new GameObject[12];
        for (int i = 0; i < 9; i++)
            pad[i] = Btn(t, "Num (" + (i + 1) + ")", 440 + 200 * (i % 3), 1150 - 160 * (i / 3), 180, 140, keys[i], handlers[i]);
        pad[9] = Btn(t, "BackSpace", 440, 670, 180, 140, "BACK SPACE", p.Button_BackSpace);
        pad[10] = Btn(t, "Num (0)", 640, 670, 180, 140, "0 .", p.Button_Num0);
        pad[11] = Btn(t, "Space", 840, 670, 180, 140, "SPACE", p.Button_Space);
        Set(p, "Btn_NumberPad", pad);

        GameObject frame = UI(t, "Cube_Frame", 170, 990, 220, 220);
        GameObject cube = Btn(frame.transform, "Cube", 170, 990, 200, 200, "RANDOM", p.Button_Cube);
        Animator(cube, new AnimationClip("CubeAction", 1f));
        Set(p, "Btn_Cube", cube);
        Set(p, "Img_CubeSelect", Img(t, "Img_CubeSelect", 170, 990, 232, 232, false).gameObject);
        Set(p, "Btn_Back", Btn(t, "Back", 340, 420, 360, 140, "BACK", p.Button_Back));
        Set(p, "Btn_Confirm", Btn(t, "Confirm", 740, 420, 360, 140, "CONFIRM", p.Button_Confirm));
        Set(p, "Img_ButtonSelect", Img(t, "Img_ButtonSelect", 740, 420, 372, 152).gameObject);
        return p;
    }

    // The stage's UI over the 3D view: nothing on it catches a shot, so a shot goes to the scene.
    static Page3 BuildPage3(Transform canvas, Game_Mgr mgr)
    {
        GameObject page = Page(canvas, "Page3");
        Page3 p = page.AddComponent<Page3>();
        Transform t = page.transform;
        Set(p, "Background", Img(t, "Background", CX, CY, W, H).gameObject);

        GameObject ui = UI(t, "UI", CX, CY, W, H);
        Set(p, "UI", ui);
        GameObject score = UI(ui.transform, "Score", CX, 1820, 400, 80);
        mgr.scoreCount = score.AddComponent<ScoreCount>();
        Set(mgr.scoreCount, "score", Label(score.transform, "Text_Score", CX, 1820, 400, 80, "0"));
        Set(mgr.scoreCount, "ScoreAni", Label(score.transform, "Text_ScoreAni", CX, 1720, 600, 80, "", false));
        // GetDamage scales the bar to its life (600 by 30 when full).
        Set(mgr.getDamage, "life", Img(ui.transform, "Life", 360, 120, 1, 1).rectTransform);
        p.shieldUI = Img(ui.transform, "Img_Shield", 900, 120, 140, 140);
        Label(p.shieldUI.transform, "Text", 900, 120, 140, 140, "SHIELD");
        p.shieldGauge = Img(ui.transform, "ShieldCoolTime", 900, 220, 140, 20, false).gameObject;
        GameObject gauge = UI(ui.transform, "ShieldGauge", CX, 260, 1000, 30, false);
        mgr.shieldGauge = gauge.AddComponent<ShieldGauge>();
        mgr.shieldGauge.Gauge = Img(gauge.transform, "Gauge", CX, 260, 1000, 30).rectTransform;

        GameObject timer = UI(t, "Timer", CX, 1700, 300, 80);
        Set(p, "Timer", timer);
        Set(p, "Text_Timer", new[] { Label(timer.transform, "Text_Min", 490, 1700, 100, 80, "00").gameObject, Label(timer.transform, "Text_Sec", 590, 1700, 100, 80, "00").gameObject });

        Image shield = Img(t, "Shield", CX, CY, W, H, false);
        Label(shield.transform, "Text", CX, 1600, 600, 100, "SHIELD ON");
        p.Shield = shield.gameObject;
        p.Shield_ani = Animator(shield.gameObject, new AnimationClip("ShieldDown", 0.3f));
        p.ShieldEFT = Img(t, "ShieldEFT", CX, CY, W, H, false).gameObject;
        mgr.cameraMove.GetComponent<ClearText>().cleartext = Label(t, "Text_Clear", CX, 1100, 800, 200, "CLEAR", false).gameObject;
        return p;
    }

    // '<<' opens the menu (RightSlide, whose end event pauses it open), Stop and CP act while open.
    static SlideButton BuildSlideMenu(Transform canvas)
    {
        GameObject holder = UI(canvas, "SlideMenu_Root", 860, 1820, 460, 120);
        GameObject menu = UI(holder.transform, "SlideMenu", 860, 1820, 460, 120, false);
        SlideButton s = menu.AddComponent<SlideButton>();
        Animator(menu, new AnimationClip("RightSlide", 0.5f, new AnimationEvent { time = 0.5f, functionName = "AnimationPause" }),
            new AnimationClip("LeftSlide", 0.5f));
        Transform buttons = UI(menu.transform, "Button", 860, 1820, 460, 120).transform;
        s.Btn_SlideArrow = Btn(buttons, "SlideArrow", 1020, 1820, 100, 110, "<<", s.SlideArrow);
        s.Btn_Stop = Btn(buttons, "Stop", 880, 1820, 160, 110, "STOP", s.Stop);
        s.Btn_CP = Btn(buttons, "CP", 700, 1820, 160, 110, "CP", s.CP);
        Set(s, "Img_ButtonSelect", Img(menu.transform, "Img_ButtonSelect", 1020, 1820, 112, 122).gameObject);
        return s;
    }

    static void BuildDamageScreens(Transform canvas, GetDamage damage)
    {
        Image red = Img(canvas, "DamageScreen", CX, CY, W, H, false);
        red.color = new Color(1, 0, 0, 0.5f);
        Set(damage, "damageScreen", red);
        Image black = Img(canvas, "KnockedOutScene", CX, CY, W, H, false);
        black.color = Color.black;
        Set(damage, "knockedOutScene", black);
        Image low = Img(canvas, "LowHP_Screen", CX, CY, W, H, false);
        low.color = new Color(1, 0, 0, 0.3f);
        Set(damage, "lowHP_Screen", low);
    }

    // The stand-by dialog (NotReady, I'mReady), the stage's end message and the result with the
    // ranking (13 rows) and its buttons (RankClear, TryAgain, CP in a row; Yes and No to clear).
    static Dialog_Page BuildDialog(Transform canvas, Page3 page3)
    {
        GameObject dialog = Page(canvas, "DialogPage");
        Dialog_Page d = dialog.AddComponent<Dialog_Page>();
        Transform t = dialog.transform;
        Set(d, "Fade_Background", Img(t, "Fade_Background", CX, CY, W, H).gameObject);
        Image background = Img(t, "BackGround", CX, CY, W, H);
        background.color = Color.black;
        Set(d, "BackGround", background.gameObject);
        Set(d, "Timer", page3.transform.Find("Timer").gameObject);
        GameObject standBy = Label(t, "Text_StandBy", CX, 1200, 900, 160, "STAND BY").gameObject;
        Animator(standBy, new AnimationClip("StandBy", 1f));
        Set(d, "Text_StandBy", standBy);
        Set(d, "ManualText", Label(t, "ManualText", CX, 1100, 900, 200, "", false).gameObject);

        GameObject ready = UI(t, "Page3_Button", CX, 800, W, 160, false);
        Set(d, "Page3_Button", ready);
        Set(d, "Btn_NotReady", Btn(ready.transform, "NotReady", 340, 800, 360, 140, "NOT READY", d.Button_NotReady));
        Set(d, "Btn_ImReady", Btn(ready.transform, "I'mReady", 740, 800, 360, 140, "I'M READY", d.Button_ImReady));

        GameObject result = UI(t, "Result_UI", CX, CY, W, H, false);
        Transform r = result.transform;
        Set(d, "Result_UI", result);
        Set(d, "Name", Label(r, "Name", CX, 1800, 800, 80, "").gameObject);
        Set(d, "Text_Rank", Label(r, "Text_Rank", 300, 1700, 300, 80, "").gameObject);
        Set(d, "Text_Score", Label(r, "Text_Score", 780, 1700, 400, 80, "").gameObject);
        string[] counts = { "Text_NShot", "Text_Head", "Text_Body", "Text_civil", "Text_time" };
        for (int i = 0; i < counts.Length; i++) Set(d, counts[i], Label(r, counts[i], CX, 1620 - 60 * i, 600, 60, ""));
        Set(d, "NoHit", Label(r, "NoHit", 900, 1620, 200, 60, "NO HIT", false).gameObject);
        Set(d, "result_explain", Label(r, "Result_Explain", CX, 1280, 900, 50, "RANK  NAME  SCORE").gameObject);
        var rows = new GameObject[13];
        for (int i = 0; i < 13; i++)
        {
            float y = 1220 - 60 * i;
            rows[i] = UI(r, "Rank (" + (i + 1) + ")", CX, y, 900, 56, false);
            Img(rows[i].transform, "Highlight", CX, y, 900, 56, false);
            Label(rows[i].transform, "Rank", 200, y, 120, 56, "");
            Label(rows[i].transform, "Name", 500, y, 400, 56, "");
            Label(rows[i].transform, "Hit_Factor", 850, y, 260, 56, "");
        }
        Set(d, "Rank", rows);
        Set(d, "Btn_RankClear", Btn(r, "RankClear", 200, 200, 300, 140, "RANK CLEAR", d.Button_RankClear));
        Set(d, "Btn_TryAgain", Btn(r, "TryAgain", CX, 200, 300, 140, "TRY AGAIN", d.Button_TryAgain));
        Set(d, "Btn_CP", Btn(r, "CP", 880, 200, 300, 140, "CP", d.Button_CP));

        Set(d, "rank1_eft", Label(t, "Rank1_Effect", CX, 1500, 600, 100, "RANK 1", false).gameObject);
        GameObject box = UI(t, "RankClear_UI_BOX", CX, 1000, 800, 400, false);
        Set(d, "RankClear_UI_BOX", box);
        Label(box.transform, "Text", CX, 1120, 800, 100, "Clear the ranking?");
        Set(d, "Btn_Notice_Yes", Btn(box.transform, "Btn_Yes", 340, 1000, 300, 140, "YES", d.Button_Notice_Yes));
        Set(d, "Btn_Notice_No", Btn(box.transform, "Btn_No", 740, 1000, 300, 140, "NO", d.Button_Notice_No));
        Set(d, "Skip_UI", Label(t, "Skip_UI", CX, 520, 600, 80, "SKIP", false).gameObject);
        // Nothing in Dialog_Page handles Skip: its onClick stays empty.
        Set(d, "Btn_Skip", Btn(t, "Btn_Skip", CX, 420, 300, 120, "SKIP", null, false));
        Set(d, "Img_ButtonSelect", Img(t, "Img_ButtonSelect", 740, 800, 372, 152).gameObject);
        return d;
    }

    // SoundMgr and BackgroundMusic with one source a channel and a blank clip for every sound.
    static void BuildSound(Transform parent)
    {
        GameObject sounds = Node(parent, "SoundMgr");
        SoundMgr s = sounds.AddComponent<SoundMgr>();
        s.UI_audioclip = Clips(typeof(SoundMgr.eUI_SOUND));
        s.EFT_audioclip = Clips(typeof(SoundMgr.eEFT_SOUND));
        s.EFT_audioclip2 = Clips(typeof(SoundMgr.eEFT_SOUND2));
        s.EFT_audioclip3 = Clips(typeof(SoundMgr.eEFT_SOUND3));
        s.UI_Sound = Source(sounds.transform, "UI_Sound");
        s.Eft_Sound = Source(sounds.transform, "Eft_Sound");
        s.Eft_Sound2 = Source(sounds.transform, "Eft_Sound2");
        s.Eft_Sound3 = Source(sounds.transform, "Eft_Sound3");

        GameObject music = Node(parent, "BackgroundMusic");
        BackgroundMusic m = music.AddComponent<BackgroundMusic>();
        m.Music_audioclip = Clips(typeof(BackgroundMusic.Music_SOUND));
        m.Music2_audioclip = Clips(typeof(BackgroundMusic.Music_SOUND2));
        m.Music_Sound = Source(music.transform, "Music_Sound");
        m.Music_Sound2 = Source(music.transform, "Music_Sound2");
    }
}
