using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game_Mgr;

/// <summary>
/// The stage, run from the start's scenes frame by frame. Shots come in as the board's
/// callback brings them: OnClickEvent(x, y - 1920) for the screen point (x, y).
/// </summary>
public class StageTests : IDisposable
{
    readonly DataFolder data = new DataFolder();
    readonly List<string> sounds = new List<string>();

    public StageTests()
    {
        ResetStatics();
        Host.Reset();
        AudioSource.played += Played;
        UnityEngine.Random.InitState(6);
        Setup.Register();
        MHSerialInterface.bIsSeriaPort = true;  // the board is there
        Host.LoadFirstScene("MainPage");
    }

    public void Dispose()
    {
        AudioSource.played -= Played;
        Host.Reset();
        MHLogManager.Destroy();
        ResetStatics();
        data.Dispose();
    }

    void Played(AudioClip clip) => sounds.Add(clip?.name);

    // The scripts' static state as a fresh start has it; Config reads config.json once.
    static void ResetStatics()
    {
        foreach (Type t in new[] { typeof(Game_Mgr), typeof(SoundMgr), typeof(BackgroundMusic), typeof(Page3) })
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly)
                    f.SetValue(null, f.FieldType.IsValueType || f.FieldType.Name.StartsWith("List") ? Activator.CreateInstance(f.FieldType) : null);
        standby_camMoveCount = 6;
        MHSerialInterface.bIsSeriaPort = false;
        DataFolder.ResetSingletonA<Config>();
    }

    // Acts in its Update, where the board's callback runs (MHSerialInterface.Update): after every
    // object made the frame before has had its Start. What it throws fails the test.
    class Player : MonoBehaviour
    {
        public Action each;
        public Exception error;
        void Update()
        {
            try { each?.Invoke(); }
            catch (Exception e) { error ??= e; }
        }
    }

    // Runs frames until done, the player acting (shooting, say) in each of them.
    static bool RunUntil(Func<bool> done, float seconds, Action each = null)
    {
        var go = new GameObject("Player");
        Player player = go.AddComponent<Player>();
        player.each = each;
        UnityEngine.Object.DontDestroyOnLoad(go);
        for (float t = 0; t < seconds && !done() && !Host.QuitRequested && player.error == null; t += Host.FrameTime) Host.Frame();
        UnityEngine.Object.Destroy(go);
        if (player.error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(player.error);
        return done();
    }

    static Game_Mgr Mgr => Instance;
    static Transform Charactor => Mgr.cameraMove.transform;
    static GameObject UIObject(string path) => Mgr.transform.Find("Canvas/" + path).gameObject;
    static Vector3 Pixel(GameObject ui) => Camera.main.WorldToScreenPoint(ui.transform.position);
    static bool Shown(string path) => UIObject(path).activeSelf;
    static string TextOf(string path) => UIObject(path).GetComponent<Text>().text;
    static string[] Result(params string[] names) => names.Select(n => TextOf("DialogPage/Result_UI/" + n)).ToArray();
    static bool ResultShown => Shown("DialogPage/Result_UI") && !Mgr.Page_Load.activeSelf;
    static float Life => UIObject("Page3/UI/Life").transform.localScale.x;
    static string Popup => Shown("Page3/UI/Score/Text_ScoreAni") ? TextOf("Page3/UI/Score/Text_ScoreAni") : null;
    static TargetGenerator[] Wave(string field) => (TargetGenerator[])typeof(TargetMgr).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Mgr.TargetMgr);
    static string RankFile => MHFileManager.PathForDocumentsFile(Singleton<FileMgr>.Instance.strRankDataPath);

    static List<TargetParent> LiveTargets() => ((IEnumerable<GameObject>)typeof(Host).Assembly.GetType("UnityEngine.Engine")
        .GetMethod("AllObjects", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null))
        .Select(g => g.activeInHierarchy ? g.GetComponent<TargetParent>() : null).Where(p => p != null && p.targetActive).ToList();

    static void Shoot(Vector3 screen) => Mgr.OnClickEvent(screen.x, screen.y - Screen.height);

    static void Press(KeyCode key)
    {
        Host.PressKey(key);
        Host.Run(0.05f);
    }

    // Where a shot at the collider's centre lands on it first.
    static bool Sights(Collider c, out Vector3 s)
    {
        s = Camera.main.WorldToScreenPoint(c.bounds.center);
        return s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height
            && Physics.Raycast(Camera.main.ScreenPointToRay(s), out RaycastHit hit) && hit.collider == c;
    }

    static bool ShootAt(Collider c)
    {
        if (!Sights(c, out Vector3 s)) return false;
        Shoot(s);
        return true;
    }

    // Shoots that zone of a live target in sight; false when there is none.
    static bool ShootZone(string zone, Func<TargetParent, bool> which = null) =>
        LiveTargets().Any(t => (which == null || which(t)) && t.transform.Find("Model/" + zone) is Transform z && ShootAt(z.GetComponent<Collider>()));

    static void OpenSlide()
    {
        Press(KeyCode.Return);  // S
        Host.Run(1);
    }

    // A screen point clear of the UI whose shot lands on what is wanted (null: nothing at all).
    static Vector3 Spot(Func<Collider, bool> wanted)
    {
        for (int y = 1900; y > 0; y -= 20)
            for (int x = 20; x < Screen.width; x += 20)
            {
                Collider c = Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, y)), out RaycastHit hit) ? hit.collider : null;
                if (wanted(c) && GetUIObj(Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0.5f))) == null) return new Vector3(x, y);
            }
        throw new Xunit.Sdk.XunitException("nothing to aim at");
    }

    static Vector3 SpotOn(string name) => Spot(c => c != null && c.name == name);

    // Name entry's Confirm, the Game scene, and (opening) the opening run to the handover.
    static void ToStage(string name = "ACE", bool opening = true)
    {
        Assert.True(RunUntil(() => eNowGameState != GAMESTATE.GAMESTATE_NONE, 5));
        Setup.Set(Mgr.page2, "str_Name", name);
        Mgr.page2.Button_Confirm();
        Assert.True(RunUntil(() => Mgr.TargetMgr != null && !Mgr.Page_Load.activeSelf, 10));
        if (opening) Assert.True(RunUntil(() => PlayerControll, 30));
    }

    [Fact]
    public void OpeningDrivesInAndHandsOver()
    {
        ToStage(opening: false);
        Image knockOut = UIObject("KnockedOutScene").GetComponent<Image>();
        Assert.True(knockOut.gameObject.activeSelf && knockOut.color.a == 1f && !PlayerControll);
        Assert.Contains("eEFT_SOUND_POLICESIREN", sounds);
        Transform car = GameObject.FindGameObjectWithTag("MovingCar").transform.Find("PoliceCar");
        Assert.True(RunUntil(() => sounds.Contains("eEFT_SOUND_CARDOOR_OPEN"), 8));
        Assert.Equal(new[] { "eEFT_SOUND_CARMOVING", "eEFT_SOUND_CARDRIFT" }, sounds.Where(s => s.StartsWith("eEFT_SOUND_CAR")).Take(2));
        Assert.True(isMoving);
        Assert.True(RunUntil(() => !knockOut.gameObject.activeSelf, 2));
        Assert.True(RunUntil(() => !isMoving, 3));
        Assert.True(Vector3.Distance(Charactor.localPosition, Mgr.cameraMove.charactor_pos[0]) <= 0.1f);

        Assert.True(RunUntil(() => PlayerControll, 10));   // the car drove to its stop
        Assert.True(Vector3.Distance(car.position, car.GetComponent<CarMove>().movePoints.transform.GetChild(3).position) < 0.5f);
        Assert.Equal(0f, Page3.m_fTimer);

        // A second later the timer runs and the first wave comes; the camera turns to each target.
        var seen = new List<TargetParent>();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(RunUntil(() => LiveTargets().Any(t => !seen.Contains(t)), 4));
            TargetParent target = LiveTargets().First(t => !seen.Contains(t));
            seen.Add(target);
            Assert.True(RunUntil(() => Vector3.Angle(Charactor.forward, target.transform.position - Charactor.position) <= 10.5f, 2));
        }
        Assert.True(Page3.m_fTimer > 1f);
    }

    [Fact]
    public void ClearedStageShowsTheResultAndSavesTheRanking()
    {
        Singleton<LibAES256>.Instance.Write(RankFile, new JArray(Enumerable.Range(1, 14).Select(i =>
            new JObject { ["Rank"] = "0", ["Name"] = "P" + i, ["Score"] = (1000 * i).ToString() })).ToString());
        ToStage("ACE");
        // Every enemy is shot in the head as it comes, before any can hurt the player.
        Assert.True(RunUntil(() => Shown("Page3/Text_Clear"), 150, () => ShootZone("Target_head")));
        Assert.False(PlayerControll);
        Assert.True(RunUntil(() => Shown("DialogPage/ManualText"), 3));
        Assert.Equal(33 * 3000 + 10000, Score);
        Image fade = UIObject("DialogPage/BackGround").GetComponent<Image>();
        Assert.Equal(0f, fade.color.a);
        Assert.True(RunUntil(() => Shown("DialogPage/Result_UI"), 3));
        Assert.True(fade.color.a >= 1f);
        Host.Run(0.5f);
        Assert.Equal("ResultPage", SceneManager.GetActiveScene().name);

        Assert.Equal(new[] { "ACE", "1", "109000", "5000 x 0", "3000 x 33", "1000 x 0", "-6000 x 0" },
            Result("Name", "Text_Rank", "Text_Score", "Text_NShot", "Text_Head", "Text_Body", "Text_civil"));
        Assert.Matches(@"^0 Min \d+\.\d\d Sec$", Result("Text_time")[0]);
        Assert.True(Shown("DialogPage/Result_UI/NoHit") && Shown("DialogPage/Rank1_Effect"));
        var rows = Enumerable.Range(1, 13).Select(i => UIObject("DialogPage/Result_UI/Rank (" + i + ")").transform).ToList();
        Assert.All(rows, r => Assert.True(r.gameObject.activeSelf));
        Assert.Equal(new[] { "1 ACE 109000 True", "2 P14 14000 False", "13 P3 3000 False" }, new[] { 0, 1, 12 }.Select(i => string.Join(" ",
            new[] { "Rank", "Name", "Hit_Factor" }.Select(n => rows[i].Find(n).GetComponent<Text>().text)) + " " + rows[i].Find("Highlight").gameObject.activeSelf));
        JArray saved = JArray.Parse(Singleton<LibAES256>.Instance.Read(RankFile));
        Assert.Equal((15, "1", "ACE", "109000"), (saved.Count, (string)saved[0]["Rank"], (string)saved[0]["Name"], (string)saved[0]["Score"]));
    }

    [Fact]
    public void ShotsScoreByZoneAndSurface()
    {
        ToStage(opening: false);
        Host.Run(8);    // the opening: control is still restricted, a shot does not count
        Shoot(SpotOn("Ground"));
        Assert.DoesNotContain("eUI_SOUND_GUNSHOT", sounds);
        Assert.True(RunUntil(() => PlayerControll, 10));

        Shoot(Spot(c => c == null));
        Assert.Equal("eEFT_SOUND_MissA1", sounds.Last());
        foreach (var (prop, effect, sound) in new[] {
            ("Building wall", "WFXMR_BImpact Concrete + Hole Unlit(Clone)", "eEFT_SOUND_Hit_CONCRETE"),
            ("Body Mesh", "WFXMR_BImpact Metal + Hole Unlit_NoSmoke(Clone)", "eEFT_SOUND_HIT_C_2"),
            ("Crate Wood Mesh", "WFXMR_BImpact Wood + Hole Unlit(Clone)", "eEFT_SOUND_Hit_WOOD") })
        {
            Shoot(SpotOn(prop));
            Assert.Equal(new[] { "eUI_SOUND_GUNSHOT", sound }, sounds.Skip(sounds.Count - 2));
            Assert.Equal(prop, GameObject.Find(effect).transform.parent.name);
        }
        Shoot(SpotOn("Ground"));
        Assert.Equal("eEFT_SOUND_Hit_CONCRETE", sounds.Last());
        Assert.NotNull(GameObject.Find("WFXMR_BImpact Dirt(Clone)"));

        // A hostage (the third wave's generator, called early) costs 6000, but never below 0.
        Wave("targetGenerators3")[7].GenerateTarget();
        Assert.Null(GameObject.Find("New Game Object"));
        Assert.True(RunUntil(() => civil_shot == 1, 2, () => ShootZone("Target_Hostage")));
        Assert.Equal((0, "Civilians Killed -6000", "eEFT_SOUND_FemaleSCREAM"), (Score, Popup, sounds.Last()));

        // The first wave: five enemies, hit in the head, Neck, Hip, chest and leg.
        int score = 0;
        foreach (var (zone, points, popup) in new[] { ("Target_head", 3000, "HeadShot +3000"), ("Target_Neck", 3000, "HeadShot +3000"),
            ("Target_Hip", 1000, "BodyShot +1000"), ("Target_chest", 1000, "BodyShot +1000"), ("Target_Leg", 5000, "Neutralize +5000") })
        {
            Assert.True(RunUntil(() => Score != score, 5, () => ShootZone(zone)));
            Assert.Equal((score += points, popup, score.ToString()), (Score, Popup, TextOf("Page3/UI/Score/Text_Score")));
            if (zone != "Target_chest") continue;
            // The wave waits for its fifth hit; with the shield up a shot does not count.
            Assert.True(RunUntil(() => LiveTargets().Count == 1, 5));
            Press(KeyCode.LeftControl);
            int heard = sounds.Count;
            Assert.True(shieldON && ShootZone("Target_head"));
            Assert.Equal((score, heard), (Score, sounds.Count));
            Host.Run(3);
            Assert.Single(LiveTargets());
            Press(KeyCode.LeftControl);
        }
        Assert.Equal((2, 2, 1), (Headshot, Bodyshot, Nshot));
        Wave("targetGenerators4")[9].GenerateTarget();
        Assert.True(RunUntil(() => civil_shot == 2, 2, () => ShootZone("Target_Hostage")));
        Assert.Equal(score - 6000, Score);

        // The next group: its missile is shot down on the way.
        GameObject missile = null;
        Assert.True(RunUntil(() => (missile = GameObject.Find("Missile(Clone)")) != null, 8, () => ShootZone("Target_head", t => t.GetComponent<GunShot>())));
        Assert.True(ShootAt(missile.GetComponent<Collider>()));
        Host.Frame();
        Assert.True(missile == null && sounds.Last() == "eEFT_SOUND_EXPLOSION" && GameObject.Find("WFXMR_Explosion(Clone)"));

        // With the wave down the camera moves on, and the music changes at the next waypoint.
        Assert.True(RunUntil(() => isMoving, 8, () => ShootZone("Target_head")));
        Assert.True(RunUntil(() => sounds.Contains("Intensity_1"), 3));
        Assert.True(Vector3.Distance(Charactor.localPosition, Mgr.cameraMove.charactor_pos[1]) <= 0.15f);
        Assert.True(RunUntil(() => LiveTargets().Count > 0, 3));
    }

    [Fact]
    public void ShieldTogglesCoolsDownAndTakesHits()
    {
        ToStage();
        Image button = Mgr.page3.shieldUI;
        Press(KeyCode.LeftControl);     // M
        Assert.True(shieldON && Mgr.page3.Shield.activeSelf && Mgr.shieldGauge.gameObject.activeSelf && button.color == Color.green);
        Press(KeyCode.LeftControl);
        Assert.True(!shieldON && button.color == Color.red);
        Host.Run(0.4f);
        Assert.False(Mgr.page3.Shield.activeSelf);
        Press(KeyCode.LeftControl);     // cooling down: no shield
        Assert.False(shieldON);
        Host.Run(3.6f);
        Assert.Equal(Color.white, button.color);
        Press(KeyCode.LeftControl);
        Assert.True(shieldON);

        // The first wave's gunmen shoot at it: each hit drains 200 of 1000, the fifth breaks it.
        foreach (float width in new[] { 800, 600, 400, 200 })
        {
            Assert.True(RunUntil(() => Mgr.shieldGauge.Gauge.sizeDelta.x == width, 15));
            Assert.True(Mgr.page3.ShieldEFT.activeSelf);
        }
        Assert.True(RunUntil(() => !shieldON, 15));
        Assert.Equal((600f, Color.red), (Life, button.color));
        Assert.True(RunUntil(() => Life < 600, 15));
    }

    [Fact]
    public void GunmenAndMissilesHurtUntilTheStageFails()
    {
        ToStage();
        // The first gunman is left standing; the other gunmen are shot before they can aim.
        Assert.True(RunUntil(() => LiveTargets().Count == 1, 3));
        TargetParent gunman = LiveTargets()[0];
        var shots = new List<int>();    // at each hit: the gunshots heard so far
        var heard = new List<string>(); // and the sounds of its frame
        float life = 600;
        int before = 0;
        bool low = false;
        Action play = () =>
        {
            if (Life != life)
            {
                int hits = (int)(life - Life) / 60;     // two may land in one frame
                Assert.True(hits > 0 && life - Life == 60 * hits && Shown("DamageScreen"));
                Assert.Equal(life <= 200, low);         // the low-life overlay from 200
                life = Life;
                low = Shown("LowHP_Screen");
                for (int i = 0; i < hits; i++) shots.Add(sounds.Count(s => s == "eEFT_SOUND_GUNSHOT"));
                heard.Add(string.Join(" ", sounds.Skip(before)));
            }
            before = sounds.Count;
            ShootZone("Target_head", t => t != gunman && t.GetComponent<GunShot>());
        };
        Assert.True(RunUntil(() => shots.Count >= 2, 15, play));
        Assert.InRange(shots[0], 2, 4);                 // one to three misses, then the hit
        Assert.InRange(shots[1] - shots[0], 2, 4);

        // A missile that reaches the Charactor hits too.
        GameObject missile = null;
        Assert.True(RunUntil(() => (missile = GameObject.Find("Missile(Clone)")) != null, 10, play));
        Assert.True(RunUntil(() => missile == null, 3, play));
        Assert.Contains("eEFT_SOUND_EXPLOSION", heard.Last());

        // At 0 the stage fails: its message, then the result, without the rank-1 effect.
        Assert.True(RunUntil(() => life == 60, 40, play));
        Assert.True(RunUntil(() => Shown("DialogPage/ManualText") && TextOf("DialogPage/ManualText") == "Failed", 10));
        Assert.False(Shown("Page3/UI/Life"));
        Assert.Equal(30f, Charactor.eulerAngles.z, tolerance: 0.1f);
        Assert.True(RunUntil(() => Shown("DialogPage/Result_UI"), 3));
        Assert.Equal(new[] { "1", Score.ToString() }, Result("Text_Rank", "Text_Score"));
        Assert.False(Shown("DialogPage/Rank1_Effect") || Shown("DialogPage/Result_UI/NoHit"));
    }

    [Fact]
    public void SlideMenuOpensHoldsAndQuits()
    {
        ToStage();
        Animator slide = Mgr.SlideMenu.GetComponent<Animator>();
        Shoot(Pixel(Mgr.SlideMenu.Btn_SlideArrow));    // '<<'
        Assert.Equal("RightSlide", slide.currentClip);
        Host.Run(1);
        Assert.True(bSlide && bStopSlide);        // held open
        Shoot(Spot(c => c == null));
        Host.Run(0.1f);
        Assert.True(!bSlide && slide.currentClip == "LeftSlide");

        // S opens it too; L and R move between Stop and CP, U or D lets it slide back.
        foreach (KeyCode close in new[] { KeyCode.UpArrow, KeyCode.DownArrow })
        {
            OpenSlide();
            Assert.True(bSlide);
            foreach (var (key, button) in new[] { (KeyCode.None, Mgr.SlideMenu.Btn_Stop), (KeyCode.RightArrow, Mgr.SlideMenu.Btn_CP),
                (KeyCode.RightArrow, Mgr.SlideMenu.Btn_CP), (KeyCode.LeftArrow, Mgr.SlideMenu.Btn_Stop) })
            {
                if (key != KeyCode.None) Press(key);
                Assert.Equal(Pixel(button).x, Pixel(Mgr.SlideMenu.transform.Find("Img_ButtonSelect").gameObject).x, tolerance: 10f);
            }
            Press(close);
            Assert.False(bSlide);
        }
        OpenSlide();
        Press(KeyCode.RightArrow);
        Press(KeyCode.Return);          // CP
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ResultButtonsClearTheRankingRetryAndQuit()
    {
        Singleton<LibAES256>.Instance.Write(RankFile, "[{\"Rank\":\"1\",\"Name\":\"BOB\",\"Score\":\"5000\"}]");
        Func<int> saved = () => JArray.Parse(Singleton<LibAES256>.Instance.Read(RankFile)).Count;
        ToStage("ACE");
        // Stop, shot on the open slide menu, ends the stage with the Stop result.
        OpenSlide();
        Shoot(Pixel(Mgr.SlideMenu.Btn_Stop));
        Assert.True(RunUntil(() => Shown("DialogPage/ManualText") && TextOf("DialogPage/ManualText") == "Stop", 1));
        Assert.True(RunUntil(() => ResultShown, 6));
        Assert.Equal(new[] { "ACE", "<color=yellow>Stop</color>", "00", "" }, Result("Name", "Text_Rank", "Text_Score", "Text_Head"));
        Assert.Matches(@"^0 Min \d+\.\d\d Sec$", Result("Text_time")[0]);
        Assert.Equal(1, saved());       // a stopped round is not ranked

        // RankClear asks; No keeps the ranking, Yes empties it.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Return);
        Assert.True(Shown("DialogPage/RankClear_UI_BOX"));
        Press(KeyCode.RightArrow);
        Press(KeyCode.Return);          // No
        Assert.True(!Shown("DialogPage/RankClear_UI_BOX") && saved() == 1 && Shown("DialogPage/Result_UI/Rank (1)"));
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Return);
        Press(KeyCode.Return);          // Yes
        Assert.True(saved() == 0 && ShooterLists.Count == 0 && !Shown("DialogPage/Result_UI/Rank (1)"));

        // TryAgain (shot) goes back to name entry through MainPage.
        Game_Mgr first = Mgr;
        Shoot(Pixel(UIObject("DialogPage/Result_UI/TryAgain")));
        Assert.True(RunUntil(() => eNowGameState == GAMESTATE.GAMESTATE_PAGE2 && !Mgr.Page_Load.activeSelf, 5));
        Assert.Equal("MainPage", SceneManager.GetActiveScene().name);
        Assert.True(Mgr == first && Mgr.page2.gameObject.activeSelf && !Mgr.DialogPage.gameObject.activeSelf);

        // Another round, stopped with the keys; CP on the result quits.
        ToStage("ACE");
        OpenSlide();
        Press(KeyCode.Return);          // Stop
        Assert.True(RunUntil(() => ResultShown, 6));
        Press(KeyCode.RightArrow);
        Press(KeyCode.Return);          // CP
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void StandByDialogGoesOnOrBackToTheTitle()
    {
        ToStage();
        DialogStart(DIALOG_MESSAGE.DIALOG_StandBy);
        Host.Frame();
        Assert.True(Shown("DialogPage/Page3_Button"));
        Press(KeyCode.Return);          // I'mReady
        Assert.True(RunUntil(() => sounds.Contains("eEFT_SOUND_STANDBY"), 1) && Mgr.DialogPage.gameObject.activeSelf);
        Press(KeyCode.Return);          // S during the wait does nothing
        Assert.False(Host.QuitRequested);
        Assert.True(RunUntil(() => !Mgr.DialogPage.gameObject.activeSelf, 3));
        Assert.Equal(new[] { "eEFT_SOUND_STANDBY", "eEFT_SOUND_BEEP" }, sounds.Where(s => s == "eEFT_SOUND_STANDBY" || s == "eEFT_SOUND_BEEP"));
        Assert.Equal(GAMESTATE.GAMESTATE_PAGE3, eNowGameState);

        Press(KeyCode.LeftControl);
        Press(KeyCode.LeftControl);     // the shield is cooling down when the stage is left
        DialogStart(DIALOG_MESSAGE.DIALOG_StandBy);
        Host.Frame();
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Return);          // NotReady
        Host.Frame();
        Assert.Equal(GAMESTATE.GAMESTATE_PAGE1, eNowGameState);
        Assert.True(Mgr.page1.gameObject.activeSelf && !Mgr.DialogPage.gameObject.activeSelf);

        // Back on the stage, the shield works once the new round's cooldown is over.
        eNewGameState = GAMESTATE.GAMESTATE_PAGE3;
        Host.Run(4.5f);
        Mgr.page3.ShieldBtn();          // M
        Assert.True(shieldON);
    }

    [Fact]
    public void GunmanWithoutABulletStillHurts()
    {
        ToStage(opening: false);        // no target of the stage shoots yet
        GameObject enemy = UnityEngine.Object.Instantiate(Enemy_2);     // its model has no bullet
        enemy.GetComponent<TargetParent>().StartCountDown(Charactor.gameObject);
        Host.Frame();
        for (int i = 0; i < 4 && Life == 600; i++)
        {
            enemy.transform.Find("Model").gameObject.SendMessage("ShotsFired");
            Host.Run(0.2f);
        }
        Assert.Equal(540f, Life);
    }
}
