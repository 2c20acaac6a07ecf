/*
 * Drives the IEnumerators coroutines and LoadSceneMgr frame by frame through Host and checks their
 * timings and end states. Each coroutine is started on a Page component, so it runs on that page's
 * object, as in the game. The constructor resets Host and subscribes to the log, and Dispose
 * unsubscribes so that messages from later tests never reach this instance's lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The IEnumerators singleton's coroutines and LoadSceneMgr, run through the stand-in's
/// frames as the pages start them.
/// </summary>
public class CoroutineJobsTests : IDisposable
{
    /// <summary>A page of the canvas: the scripts start these coroutines on their own page.</summary>
    sealed class Page : MonoBehaviour { }

    /// <summary>
    /// errors keeps only Error and Exception messages, logs keeps every message; each test ends by
    /// requiring errors to be empty.
    /// </summary>
    readonly List<string> errors = new List<string>();
    readonly List<string> logs = new List<string>();

    public CoroutineJobsTests()
    {
        Host.Reset();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose() => Application.logMessageReceived -= OnLog;

    void OnLog(string message, string stack, LogType type)
    {
        logs.Add(message);
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    /// <summary>A bullet mark as Game_Mgr.CreateBullet makes it: an image with its effect image as child 0.</summary>
    static GameObject BulletMark(Transform parent)
    {
        var mark = new GameObject("Bullet(Clone)", typeof(RectTransform), typeof(Image));
        mark.transform.SetParent(parent, false);
        var effect = new GameObject("BulletEffect", typeof(RectTransform), typeof(Image));
        effect.transform.SetParent(mark.transform, false);
        return mark;
    }

    /// <summary>
    /// Alpha of child 0, the effect image, which is where the fade is measured.
    /// </summary>
    static float Alpha(GameObject mark) => mark.transform.GetChild(0).GetComponent<Image>().color.a;

    [Fact]
    public void FadeOutFadesTheMarkThenDestroysOrHidesIt()
    {
        var page = new GameObject("Page1", typeof(RectTransform)).AddComponent<Page>();
        // gone fades and is then destroyed, kept fades and is only hidden (the false argument),
        // and cleared is destroyed by the test part way through.
        GameObject gone = BulletMark(page.transform), kept = BulletMark(page.transform), cleared = BulletMark(page.transform);
        IEnumerators ie = Singleton<IEnumerators>.Instance;

        page.StartCoroutine(ie.FadeOutCoroutine(gone, 0.5f));
        page.StartCoroutine(ie.FadeOutCoroutine(kept, 0.5f, false));
        page.StartCoroutine(ie.FadeOutCoroutine(cleared, 0.5f));
        Host.Run(0.25f);    // half of the half second asked for
        // A quarter second into a half-second fade the alpha is about half, 0.5 within a frame's
        // worth either way, and both fades run in step.
        Assert.InRange(Alpha(gone), 0.45f, 0.55f);
        Assert.Equal(Alpha(gone), Alpha(kept));
        Assert.True(gone.activeSelf && kept.activeSelf);
        UnityEngine.Object.Destroy(cleared);    // a cleared bullet list: the fade stops quietly

        // By 1.75 s both fades are long over: gone is destroyed, kept is inactive with its alpha
        // back at 1, and of the three marks only kept is still a child of the page.
        Host.Run(1.5f);
        Assert.True(gone == null);
        Assert.True(kept != null);
        Assert.False(kept.activeSelf);
        Assert.Equal(1f, Alpha(kept));
        Assert.Equal(1, page.transform.childCount);
        Assert.Empty(errors);
    }

    [Fact]
    public void DelayButtonOnClickClicksAFifthOfASecondLater()
    {
        var page = new GameObject("Page1", typeof(RectTransform)).AddComponent<Page>();
        var button = new GameObject("Btn_Start", typeof(RectTransform), typeof(Image), typeof(Button));
        button.transform.SetParent(page.transform, false);
        int clicks = 0;
        button.GetComponent<Button>().onClick.AddListener(() => clicks++);
        Host.Frame();

        page.StartCoroutine(Singleton<IEnumerators>.Instance.DelayButtonOnClick(button));
        // The click lands 0.2 s after the start: none at 0.15 s, one by 0.25 s, and no second one
        // later.
        Host.Run(0.15f);
        Assert.Equal(0, clicks);
        Host.Run(0.1f);
        Assert.Equal(1, clicks);
        Host.Run(0.5f);
        Assert.Equal(1, clicks);
        Assert.Empty(errors);
    }

    [Fact]
    public void LoadSceneShowsLoadingActivatesAtNinetyAndHidesTwoSecondsLater()
    {
        // Loading Game runs this builder, so TargetMgr exists only once the new scene has been
        // activated.
        Host.RegisterScene("Game", () => new GameObject("TargetMgr"));
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);

        // The MainPage root, kept across scenes; Game_Mgr's own Awake and Start need the whole scene.
        var root = new GameObject("Game_Mgr");
        // The root survives the scene change; Page2, created without it, must be gone afterwards.
        UnityEngine.Object.DontDestroyOnLoad(root);
        var pageLoad = new GameObject("Page_Load");
        pageLoad.transform.SetParent(root.transform);
        // Page_Load starts hidden, so seeing it shown right after LoadScene proves the call shows
        // it.
        pageLoad.SetActive(false);
        var notice = new GameObject("RotateSMT_Notice");
        notice.transform.SetParent(root.transform);
        var holder = new GameObject("Mgr");
        holder.transform.SetParent(root.transform);
        holder.SetActive(false);
        Game_Mgr.Instance = holder.AddComponent<Game_Mgr>();
        Game_Mgr.Instance.Page_Load = pageLoad;
        Game_Mgr.Instance.RotateSMT_Notice = notice;
        var old = new GameObject("Page2");     // of the scene being left
        // sceneLoaded starts true, so the check after LoadScene shows the call clearing it.
        Game_Mgr.sceneLoaded = true;
        Host.Frame();

        Singleton<LoadSceneMgr>.Instance.LoadScene("Game");
        Assert.True(pageLoad.activeSelf);
        Assert.False(Game_Mgr.sceneLoaded);
        int frames = 0;
        // Steps frames until the manager reports the load done, capped at 20 so a stuck load fails
        // instead of looping; TargetMgr must not appear during the wait.
        while (!Game_Mgr.sceneLoaded && frames < 20)
        {
            Assert.True(GameObject.Find("TargetMgr") == null);
            Host.Frame();
            frames++;
        }
        Assert.True(Game_Mgr.sceneLoaded);
        Assert.InRange(frames, 2, 5);      // progress climbs to 0.9 first
        // The activation prompt is logged, and no Loading... line beginning with 9 is.
        Assert.Contains("Press any key to activate scene...", logs);
        Assert.DoesNotContain(logs, l => l.StartsWith("Loading... 9"));

        // One more frame activates the scene: sceneLoaded fires once with Game, TargetMgr exists,
        // the old Page2 is destroyed, and the kept root, Page_Load and the notice are still up.
        Host.Frame();
        Assert.Equal(new[] { "Game" }, loaded);
        Assert.NotNull(GameObject.Find("TargetMgr"));
        Assert.True(old == null);
        Assert.True(root != null && pageLoad.activeSelf && notice.activeSelf);

        // Page_Load stays up for 2 s after activation: still shown at 1.8 s, then it and the
        // notice are hidden by 2.1 s.
        Host.Run(1.8f);
        Assert.True(pageLoad.activeSelf);
        Host.Run(0.3f);
        Assert.False(pageLoad.activeSelf);
        Assert.False(notice.activeSelf);
        Assert.Empty(errors);
    }
}
