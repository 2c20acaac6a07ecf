using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start's scenes driven through frames: boot, the title page, name entry, the keyboard
/// and quitting. A board is simulated by its flag, shots and keypad keys go in as its callbacks send
/// them, each test in a data folder of its own with a copy of config.json.
/// </summary>
public class StartTests : IDisposable
{
    readonly DataFolder data = new DataFolder();
    readonly List<string> sounds = new List<string>(), logs = new List<string>();

    public StartTests()
    {
        Host.Reset();
        MHLogManager.Destroy();
        ResetStatics();
        AudioSource.played += Played;
        Application.logMessageReceived += Logged;
    }

    public void Dispose()
    {
        AudioSource.played -= Played;
        Application.logMessageReceived -= Logged;
        Host.Reset();
        MHLogManager.Destroy();
        ResetStatics();
        data.Dispose();
    }

    // The scripts' static state that outlives a scene.
    static void ResetStatics()
    {
        Game_Mgr.Instance = null;
        SoundMgr.Instance = null;
        BackgroundMusic.Instance = null;
        Game_Mgr.isFirstPlay = Game_Mgr.bUISound = false;
        Game_Mgr.BulletList.Clear();
        Game_Mgr.ShooterLists.Clear();
        Game_Mgr.tShooterData = default;
        MHSerialInterface.bIsSeriaPort = false;
    }

    void Played(AudioClip clip) => sounds.Add(clip?.name);

    void Logged(string message, string stackTrace, LogType type) => logs.Add(message);

    static void Boot(bool board = true)
    {
        MHSerialInterface.bIsSeriaPort = board;
        Setup.Register();
        Host.LoadFirstScene("MainPage");
        Host.Run(0.5f);
    }

    static Transform Find(string path) => Game_Mgr.Instance.transform.Find("Canvas/" + path);

    static bool Active(string path) => Find(path).gameObject.activeInHierarchy;

    // The pixel where a UI object shows: the canvas is drawn by the main camera.
    static Vector3 Pixel(string path) => Camera.main.WorldToScreenPoint(Find(path).position);

    // A shot as the board's callback sends it (y from the top, negative), then the 0.2 s a
    // button takes to press.
    static void Shot(float x, float y)
    {
        Game_Mgr.Instance.OnClickEvent(x, y - Screen.height);
        Host.Run(0.3f);
    }

    static void Shot(string path)
    {
        Vector3 p = Pixel(path);
        Shot(p.x, p.y);
    }

    static void Key(string key)
    {
        Game_Mgr.Instance.OnArcadePush(key);
        Host.Run(0.3f);
    }

    // ButtonSelected puts the marker on the button, 6 pixels up and left.
    static void AssertSelected(string page, string button)
    {
        Vector3 marker = Pixel(page + "/Img_ButtonSelect"), b = Pixel(button);
        Assert.Equal(b.x - 6, marker.x, 1);
        Assert.Equal(b.y + 6, marker.y, 1);
    }

    const string Rules = "Page1/Game_Rule_Page";

    [Fact]
    public void BootWaitsForTheBoardThenShowsTheTitleAndReadsTheRanking()
    {
        Singleton<LibAES256>.Instance.Write(Path.Combine(data.Dir, "Output", "RankData_Game7000"), "[{\"Rank\":\"1\",\"Name\":\"ACE\",\"Score\":\"9000\"}]");
        AudioListener.volume = 1f;
        Boot(board: false);
        Host.Run(2);
        Assert.Equal(0.8f, AudioListener.volume, 3);   // config.json's effectvolume, 80
        Assert.True(Active("Page_Load"));
        Assert.False(Active("Page1"));
        Game_Mgr.Instance.OnClickEvent(540, 1000 - 1920);
        Game_Mgr.Instance.OnArcadePush("S");
        Host.Click(540, 1000);
        Host.Run(0.5f);
        Assert.Empty(Game_Mgr.BulletList);
        Assert.Empty(sounds);
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_NONE, Game_Mgr.eNowGameState);

        MHSerialInterface.bIsSeriaPort = true;   // the board comes up
        Host.Run(0.1f);
        Assert.False(Active("Page_Load"));
        Assert.False(Active("RotateSMT_Notice"));
        Assert.True(Active("Page1"));
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE1, Game_Mgr.eNowGameState);
        AssertSelected("Page1", "Page1/Btn_Start");
        Assert.False(Active(Rules));   // a ranking file: not the first play
        Game_Mgr.ShooterData ace = Assert.Single(Game_Mgr.ShooterLists);
        Assert.Equal(("ACE", 9000), (ace.Name, ace.Score));
    }

    [Fact]
    public void TitleButtonsByShotsAndKeypad()
    {
        Boot();
        // No ranking file: the first play opens the rules by itself, with Close selected.
        Assert.True(Active(Rules));
        AssertSelected("Page1", Rules + "/Btn_Close");
        Shot(Rules + "/Btn_Lang");
        AssertSelected("Page1", Rules + "/Btn_Lang");
        Assert.True(Active(Rules + "/Game_Rule_EN"));
        Key("S");
        Assert.False(Active(Rules + "/Game_Rule_EN"));
        Key("R");
        AssertSelected("Page1", Rules + "/Btn_Close");
        Key("S");
        Assert.False(Active(Rules));
        AssertSelected("Page1", "Page1/Btn_Start");

        // The rules cover the title: a shot on Start behind them presses nothing.
        Shot("Page1/Btn_GameRule");
        Assert.True(Active(Rules));
        Shot("Page1/Btn_Start");
        Assert.True(Active(Rules) && Active("Page1"));
        Shot(Rules + "/Btn_Close");
        Assert.False(Active(Rules));

        Key("D");
        AssertSelected("Page1", "Page1/Btn_GameRule");
        Key("D");
        AssertSelected("Page1", "Page1/Btn_CP");
        Key("U");
        Key("S");
        Assert.True(Active(Rules));
        Key("S");

        // A shot on nothing plays the miss sound; every shot leaves a mark that fades.
        sounds.Clear();
        Game_Mgr.Instance.OnClickEvent(100, 1800 - 1920);
        GameObject mark = Assert.Single(Game_Mgr.BulletList);
        Assert.Equal(new[] { "eUI_SOUND_MISS" }, sounds);
        Host.Frame();
        Assert.Contains("image Game_Mgr/Canvas/Page1/Bullet(Clone) 60x60 alpha 1.00 at 100 1800", Host.Describe());
        Host.Run(0.25f);
        Assert.InRange(mark.transform.GetChild(0).GetComponent<Image>().color.a, 0.1f, 0.9f);
        Host.Run(0.35f);    // the half second the fade is asked for
        Assert.True(mark == null);

        Shot("Page1/Btn_Start");
        Assert.True(Active("Page2"));
        Assert.False(Active("Page1"));
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE2, Game_Mgr.eNowGameState);
    }

    [Fact]
    public void NameEntryLikeAPhoneThenBackAndConfirm()
    {
        Boot();
        Shot(Rules + "/Btn_Close");
        Shot("Page1/Btn_Start");
        InputField field = Find("Page2/Input_Name").GetComponent<InputField>();
        Text shown = Find("Page2/ShowName").GetComponentInChildren<Text>();
        Assert.NotEqual("", field.text);   // a random name; BackSpace empties the field
        Shot("Page2/BackSpace");
        Assert.Equal("", field.text);

        Shot("Page2/Num (2)");
        Assert.Equal("A", field.text);
        for (int i = 0; i < 3; i++) Shot("Page2/Num (2)");
        Assert.Equal("2", field.text);
        Shot("Page2/Num (2)");
        Assert.Equal("A", field.text);
        Shot("Page2/Num (3)");
        Shot("Page2/Num (3)");
        Assert.Equal("AE", field.text);
        Shot("Page2/BackSpace");
        Shot("Page2/Num (2)");   // the letter before cycles again
        Assert.Equal("B", field.text);
        Shot("Page2/Space");
        foreach (char n in "3456789") Shot("Page2/Num (" + n + ")");
        Assert.Equal("B DGJMPW", field.text);   // 8 at most: the last key replaces the 8th
        Assert.Equal("B DGJMP<color=#BFFF55>W</color>", shown.text);

        Shot("Page2/Cube_Frame/Cube");
        Assert.Matches("^[A-Z.]+$", field.text);
        Assert.Equal("CubeAction", Find("Page2/Cube_Frame/Cube").GetComponent<Animator>().currentClip);
        string name = field.text;

        Key("M");
        Assert.True(field.isFocused);
        Host.Type("Q");
        Host.Frame();
        Assert.Equal(name + "Q", field.text);
        Assert.EndsWith("<color=#BFFF55>Q</color>", shown.text);
        Key("M");
        Assert.False(field.isFocused);
        Shot("Page2/ShowName");
        Assert.True(field.isFocused);
        Key("M");

        Shot("Page2/Back");
        Host.Frame();
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE1, Game_Mgr.eNowGameState);
        Assert.True(Active("Page1") && !Active("Page2"));

        Shot("Page1/Btn_Start");
        Shot("Page2/BackSpace");
        Shot("Page2/Confirm");   // an empty name
        Host.Run(1);
        Assert.Equal("GUEST", Game_Mgr.tShooterData.Name);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Contains("Loaded scene Game", logs);   // Game_Mgr.OnSceneLoaded
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE3, Game_Mgr.eNowGameState);
        Assert.True(Active("Page3") && !Active("Page2"));
    }

    [Fact]
    public void KeyboardKeysReachThePagesAndTheMouseIsNoShot()
    {
        Boot();
        Host.PressKey(KeyCode.Return);   // S: Close is selected on the first play
        Host.Run(0.5f);
        Assert.False(Active(Rules));
        // Queued together, they reach the page one a frame.
        foreach (KeyCode k in new[] { KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.UpArrow }) Host.PressKey(k);
        Host.Run(0.2f);
        AssertSelected("Page1", "Page1/Btn_GameRule");
        // Keys the pages do not use change nothing.
        foreach (KeyCode k in new[] { KeyCode.Space, KeyCode.Backspace, KeyCode.Alpha9, KeyCode.Keypad0, KeyCode.Delete }) Host.PressKey(k);
        Host.Run(0.5f);
        AssertSelected("Page1", "Page1/Btn_GameRule");
        Assert.False(Active(Rules));

        // A mouse release is no shot: no mark, no miss sound; the pointer shows the cursor image.
        Host.Click(100, 1800);
        Host.Run(0.1f);
        Assert.Empty(Game_Mgr.BulletList);
        Assert.Empty(sounds);
        Assert.True(Active("Img_Cursor"));
        Assert.Contains("image Game_Mgr/Canvas/Img_Cursor 64x64 alpha 1.00 at 100 1800", Host.Describe());
        Host.Run(1.5f);
        Assert.True(Active("Img_Cursor"));
        Host.MovePointer(300, 300);
        Host.Run(1.5f);
        Assert.True(Active("Img_Cursor"));
        Host.Run(0.6f);
        Assert.False(Active("Img_Cursor"));

        // A click on a button presses it through the EventSystem, at once and without a mark.
        Vector3 start = Pixel("Page1/Btn_Start");
        Host.Click(start.x, start.y);
        Host.Run(0.1f);
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE2, Game_Mgr.eNowGameState);
        Assert.Empty(Game_Mgr.BulletList);

        InputField field = Find("Page2/Input_Name").GetComponent<InputField>();
        Host.PressKey(KeyCode.LeftControl);
        Host.Run(0.1f);
        Assert.True(field.isFocused);
        Host.PressKey(KeyCode.LeftControl);
        Host.PressKey(KeyCode.LeftArrow);   // Confirm to Back
        Host.Run(0.1f);
        Assert.False(field.isFocused);
        AssertSelected("Page2", "Page2/Back");
        Host.PressKey(KeyCode.KeypadEnter);
        Host.Run(0.1f);
        Assert.Equal(Game_Mgr.GAMESTATE.GAMESTATE_PAGE1, Game_Mgr.eNowGameState);
    }

    [Fact]
    public void CpReleasesThePortClosesTheLogAndEnds()
    {
        var info = new ProcessStartInfo("python3") { WorkingDirectory = data.Dir, RedirectStandardOutput = true };
        info.ArgumentList.Add(Path.Combine(DataFolder.RepoRoot, "stubs", "board.py"));
        using Process board = Process.Start(info);
        try
        {
            Assert.NotNull(board.StandardOutput.ReadLine());   // the port is linked
            Boot(board: false);   // Game_Mgr opens the board's port itself
            Assert.True(MHSerialInterface.bIsSeriaPort);

            Send("key S\n");   // closes the rules of the first play
            RunUntil(() => !Active(Rules));
            Vector3 cp = Pixel("Page1/Btn_CP");
            Send(FormattableString.Invariant($"shot {cp.x} {cp.y}\n"));
            RunUntil(() => Host.QuitRequested);

            Assert.False(MHSerialInterface.bIsSeriaPort);
            string log = Assert.Single(Directory.GetFiles(Path.Combine(data.Dir, "Output", "Log")));
            Assert.Contains("Btn_CP", File.ReadAllText(log));
            long length = new FileInfo(log).Length;
            UnityEngine.Debug.Log("after quit");
            Assert.Equal(length, new FileInfo(log).Length);
        }
        finally
        {
            board.Kill(true);
            board.WaitForExit();
        }
    }

    void Send(string commands)
    {
        using var fifo = new FileStream(Path.Combine(data.Dir, "board.in"), FileMode.Open, FileAccess.Write);
        byte[] bytes = Encoding.ASCII.GetBytes(commands);
        fifo.Write(bytes, 0, bytes.Length);
    }

    // Lines from the board arrive in real time, so frames run with real time between them.
    static void RunUntil(Func<bool> done)
    {
        for (var watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < 5000; Thread.Sleep(5)) Host.Frame();
        Assert.True(done());
    }
}
