/*
 * Builds each game script on hand-made objects, drives it with Host's single frames and timed
 * runs, and checks positions, angles, sounds, timings and states against worked values. Shared
 * helpers compare vectors by distance and rotations by angle, parent children without moving them,
 * and record the clips AudioSource reports while an action runs. The constructor resets Host and
 * records Error and Exception messages. Every test ends by requiring none, so a script that logs
 * an error fails even when its state looks right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Setup;
using Random = UnityEngine.Random;

/// <summary>
/// The scripts that need no more than the engine, each built as a scene would hold it and
/// run through the stand-in's frames.
/// </summary>
public class ScriptTests : IDisposable
{
    readonly List<string> errors = new List<string>();

    public ScriptTests()
    {
        Host.Reset();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose() => Application.logMessageReceived -= OnLog;

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
    }

    /// <summary>
    /// The tolerance is a radius around expected; the failure message prints both vectors to two
    /// decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Passes when the two rotations are less than half a degree apart, however their Euler angles
    /// happen to be written.
    /// </summary>
    static void Same(Quaternion expected, Quaternion actual) =>
        Assert.True(Quaternion.Angle(expected, actual) < 0.5f, $"expected {expected.eulerAngles}, got {actual.eulerAngles}");

    /// <summary>
    /// Parents with worldPositionStays false, so the child's default local placement is kept and is
    /// now relative to the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Tagged MainCamera, so scripts that ask for the main camera find this one; the position is
    /// set before the Camera component is added.
    /// </summary>
    static Camera MainCamera(Vector3 position)
    {
        var g = new GameObject("Main Camera") { tag = "MainCamera" };
        g.transform.position = position;
        return g.AddComponent<Camera>();
    }

    /// <summary>The names of the clips played while play runs.</summary>
    static List<string> Played(Action play)
    {
        var names = new List<string>();
        Action<AudioClip> heard = c => names.Add(c?.name);
        AudioSource.played += heard;
        try { play(); }
        finally { AudioSource.played -= heard; }
        return names;
    }

    /// <summary>
    /// One clip per member, named after it. Enum.GetNames orders names by value, so for members
    /// numbered 0, 1, 2 the clip at index i is named after the member with value i.
    /// </summary>
    static AudioClip[] Clips(Type e) => Array.ConvertAll(Enum.GetNames(e), n => new AudioClip(n));

    /// <summary>
    /// Each source sits on its own child of owner, so no two channels share an AudioSource.
    /// </summary>
    static AudioSource Source(Component owner, string name) => Child(owner.gameObject, name).AddComponent<AudioSource>();

    [Fact]
    public void CameraMoveWalksResetsFallsAndStandsUp()
    {
        var charactor = new GameObject("Charactor");
        charactor.transform.localPosition = new Vector3(0, 1, 0);
        // No gravity and X and Z rotation frozen: the state that resetCamSet must later restore.
        var rig = charactor.AddComponent<Rigidbody>();
        rig.useGravity = false;
        rig.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        var cam = new GameObject("CameraMove").AddComponent<CameraMove>();
        cam.Charactor = charactor;
        cam.originPos = new Vector3(0, 1, 0);
        cam.originAngle = new Vector3(0, 180, 0);
        // Two waypoints; each MovingCam call walks to the next one.
        cam.charactor_pos = new[] { new Vector3(0, 1, 5), new Vector3(5, 1, 5) };
        Host.Frame();

        // The first leg runs 5 units, from (0,1,0) to (0,1,5): the walk is still under way after
        // 0.3 s and finished by 0.7 s.
        cam.MovingCam(10f);
        Assert.True(Game_Mgr.isMoving);
        Host.Run(0.3f);
        Assert.True(Game_Mgr.isMoving);
        Host.Run(0.4f);
        Assert.False(Game_Mgr.isMoving);
        Near(new Vector3(0, 1, 5), charactor.transform.localPosition, 0.1f);
        // The second leg, 5 units along x to (5,1,5), finishes within a second.
        cam.MovingCam(10f);
        Host.Run(1f);
        Assert.False(Game_Mgr.isMoving);
        Near(new Vector3(5, 1, 5), charactor.transform.localPosition, 0.1f);

        cam.CameraPosReset();
        Near(cam.originPos, charactor.transform.localPosition);
        Same(Quaternion.Euler(cam.originAngle), charactor.transform.localRotation);
        cam.MovingCam(10f);     // the walk starts over from the first waypoint
        Host.Run(1f);
        Near(new Vector3(0, 1, 5), charactor.transform.localPosition, 0.1f);

        // Death tips the character 30 degrees about z, turns gravity on and frees its rotation, so
        // half a second later it has fallen below y 0.
        cam.Death();
        Assert.Equal(30f, charactor.transform.eulerAngles.z, 2);
        Assert.True(rig.useGravity);
        Assert.False(rig.freezeRotation);
        Host.Run(0.5f);
        Assert.True(charactor.transform.position.y < 0f, "falls: " + charactor.transform.position);

        // resetCamSet undoes all three: gravity off, the original constraints back and the
        // rotation level.
        cam.resetCamSet();
        Assert.False(rig.useGravity);
        Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, rig.constraints);
        Same(Quaternion.identity, charactor.transform.rotation);
        Assert.Empty(errors);
    }

    [Fact]
    public void FocusOnTurnsUntilWithinDegrees()
    {
        var target = new GameObject("Enemy");
        target.transform.position = new Vector3(10, 0, 0);
        // The focus starts at the origin facing +z, so the target's position doubles as the
        // direction to it, 90 degrees off at the start.
        var focus = new GameObject("Charactor").AddComponent<CameraFocusONTarget>();
        Game_Mgr.isRotate = true;
        Host.Frame();

        // After 0.2 s it has turned part of the way but is still outside the 5 degrees and still
        // rotating.
        focus.FocusOn(target, 5f);
        Host.Run(0.2f);
        float early = Vector3.Angle(focus.transform.forward, target.transform.position);
        Assert.True(Game_Mgr.isRotate);
        Assert.InRange(early, 5f, 89f);
        Host.Run(2f);
        Assert.False(Game_Mgr.isRotate);
        float reached = Vector3.Angle(focus.transform.forward, target.transform.position);
        Assert.InRange(reached, 3f, 5f);    // it stops turning once within the degrees
        Host.Run(1f);
        // A further second changes nothing to three decimals, so the turn has stopped rather than
        // kept creeping towards zero.
        Assert.Equal(reached, Vector3.Angle(focus.transform.forward, target.transform.position), 3);
        Assert.Empty(errors);
    }

    [Fact]
    public void CarDrivesItsPointsBrakesAndStops()
    {
        SoundMgr.Instance = new GameObject("SoundMgr").AddComponent<SoundMgr>();
        // The drift sound comes from the third effect channel, the only one set up here.
        SoundMgr.Instance.EFT_audioclip3 = Clips(typeof(SoundMgr.eEFT_SOUND3));
        SoundMgr.Instance.Eft_Sound3 = Source(SoundMgr.Instance, "Eft3");
        var points = new GameObject("MovePoints");
        // Four points make three 10-unit legs: along +z, then along +x, then along +z again.
        Vector3[] at = { new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 20) };
        foreach (Vector3 p in at) Child(points, "Point").transform.position = p;
        var cars = new GameObject("MovingCar").AddComponent<CatStartMove>();
        GameObject car = Child(cars.gameObject, "Car");
        // The car starts over the first point but half a unit up, and is kinematic so that only
        // CarMove moves it.
        car.transform.position = new Vector3(0, 0.5f, 0);
        car.AddComponent<Rigidbody>().isKinematic = true;
        var move = car.AddComponent<CarMove>();
        move.movePoints = points;
        move.Speed = 10f;
        move.Tires = new[] { Child(car, "TireFL"), Child(car, "TireFR") };
        Host.Frame();

        var path = new List<Vector3>();
        int driftAt = -1;
        // 330 frames are 5.5 s at the 60 frames a second that the cruise check implies. The 30
        // units at speed 10 take 3 s, which leaves room for braking. driftAt records the first
        // frame on which the third channel holds a clip.
        List<string> played = Played(() =>
        {
            cars.ActiveCar();
            for (int i = 0; i < 330; i++)
            {
                Host.Frame();
                path.Add(car.transform.position);
                if (driftAt < 0 && SoundMgr.Instance.Eft_Sound3.clip != null) driftAt = i;
            }
        });

        Assert.Equal(new[] { "eEFT_SOUND_CARDRIFT" }, played);
        // Level lifts a point to the car's height, since the car keeps y at 0.5 throughout.
        Vector3 Level(Vector3 p) => new Vector3(p.x, 0.5f, p.z);
        // The first frame within 1e-3 of a point, or -1 if the car never gets there.
        int Reach(Vector3 p) => path.FindIndex(q => Vector3.Distance(q, Level(p)) < 1e-3f);
        Assert.True(Reach(at[1]) > 0 && Reach(at[2]) > Reach(at[1]), "drives the points in order");
        // The drift sound starts within two frames of reaching the third point, where the last leg
        // begins.
        Assert.InRange(driftAt, Reach(at[2]), Reach(at[2]) + 2);   // the last segment begins
        int end = Reach(at[3]);
        Assert.True(end > driftAt);
        Near(Level(at[3]), path[path.Count - 1]);
        Assert.True(Vector3.Angle(car.transform.forward, Vector3.forward) < 1f, "heads along the last segment");
        Assert.All(path, p => Assert.Equal(0.5f, p.y, 3));
        // Ten frames before the drift the car is cruising on the second leg: 10 units a second
        // over a 1/60 s frame is about 0.167 a frame.
        float cruise = Vector3.Distance(path[driftAt - 10], path[driftAt - 11]);
        float braking = Vector3.Distance(path[end - 1], path[end - 2]);
        Assert.Equal(10f / 60f, cruise, 2);
        // The last step before the end must be under a quarter of that, so the car slows down into
        // the final point.
        Assert.True(braking < cruise / 4, $"brakes: {braking} against {cruise}");
        Assert.Empty(errors);
    }

    [Fact]
    public void CarDoorOpensAndClosesToItsAngles()
    {
        var door = new GameObject("Door").AddComponent<CarDoorOpen>();
        door.open = new Vector3(0, -70, 0);
        door.close = Vector3.zero;
        Host.Frame();

        // Opening towards -70 degrees about y is part way after 0.3 s, between 20 and 40 degrees
        // from closed.
        door.Open();
        Host.Run(0.3f);
        Assert.InRange(Quaternion.Angle(door.transform.localRotation, Quaternion.identity), 20f, 40f);
        Host.Run(0.6f);
        // By 0.9 s the door rests at the open angle.
        Same(door.transform.localRotation, Quaternion.Euler(door.open));
        // Closing back to zero takes no more than half a second.
        door.Close();
        Host.Run(0.5f);
        Same(door.transform.localRotation, Quaternion.identity);
        Assert.Empty(errors);
    }

    [Fact]
    public void CarRotateFacesTheVelocity()
    {
        var car = new GameObject("Car");
        var rb = car.AddComponent<Rigidbody>();
        rb.useGravity = false;
        car.AddComponent<CarRotate>();
        // Gravity is off and the velocity is set directly along +x, so within 2 s the car should
        // face +x.
        rb.velocity = new Vector3(5, 0, 0);
        Host.Run(2f);
        Assert.True(Vector3.Angle(car.transform.forward, Vector3.right) < 1f, "faces +x: " + car.transform.forward);
        rb.velocity = new Vector3(0, -3, 0);    // no speed on the ground: the heading holds
        Host.Run(0.5f);
        Assert.True(Vector3.Angle(car.transform.forward, Vector3.right) < 1f);
        Assert.Empty(errors);
    }

    [Fact]
    public void TargetMovesToItsPointAndCrouches()
    {
        GameObject target = null;
        Animator animator = null;
        // The objects are made inside Host.Build, as a scene's would be, and one frame runs before
        // the test uses them.
        Host.Build(() =>
        {
            target = new GameObject("Enemy_Target_1");
            // Turned 90 degrees about y, the target's forward is world +x.
            target.transform.eulerAngles = new Vector3(0, 90, 0);
            animator = Child(target, "Model").AddComponent<Animator>();
            target.AddComponent<TargetParent>();
            Set(target.AddComponent<TargetAniController>(), "animator", animator);
            target.AddComponent<TargetMove>();
        });
        Host.Frame();
        var move = target.GetComponent<TargetMove>();

        // StartMove(Vector3.forward, 4, 8) ends at (4,0,0) rather than (0,0,4), so the direction
        // is turned with the target before it moves.
        move.StartMove(Vector3.forward, 4f, 8f);
        Host.Run(1f);
        Assert.True(target.GetComponent<TargetParent>().isinPosition);
        Near(new Vector3(4, 0, 0), target.transform.position);

        // h_StartMove(2, 8) moves it a further 2 units to (6,0,0) within half a second, and leaves
        // it crouching with root motion on and still active.
        move.h_StartMove(2f, 8f);
        Host.Run(0.5f);
        Near(new Vector3(6, 0, 0), target.transform.position);
        Assert.True(animator.GetBool("crouch"));
        Assert.True(animator.applyRootMotion);
        Assert.True(target.activeSelf);
        // Within the next second the target deactivates.
        Host.Run(1f);
        Assert.False(target.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void PosSetPicksOneOfItsPositions()
    {
        var parent = new GameObject("Spawn");
        // The parent is moved so that a world-space pick could not match; only localPosition is
        // compared.
        parent.transform.position = new Vector3(100, 0, 0);
        var set = Child(parent, "Target").AddComponent<Target_PosSet>();
        set.pos = new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 2), new Vector3(-3, 0, 0) };
        // With seed 7, thirty picks reach all three entries; each pick must equal an entry within
        // the 1e-5 that Vector3 == allows.
        Random.InitState(7);
        var picked = new HashSet<int>();
        for (int i = 0; i < 30; i++)
        {
            set.PosSet();
            int k = Array.FindIndex(set.pos, p => p == set.transform.localPosition);
            Assert.True(k >= 0, "picked " + set.transform.localPosition);
            picked.Add(k);
        }
        Assert.Equal(3, picked.Count);
    }

    [Fact]
    public void BulletPoolReusesItsBulletsRoundRobin()
    {
        GameObject prefab = Host.Prefab(() =>
        {
            var b = new GameObject("Bullet");
            b.AddComponent<Rigidbody>();
            return b;
        });
        var pool = new GameObject("BulletPool").AddComponent<BulletPool>();
        pool.bulletPrefab = prefab;
        pool.size = 3;
        Host.Frame();
        // After the first frame the pool holds size = 3 bullets, all as inactive children.
        Assert.Equal(3, pool.transform.childCount);
        Assert.All(pool.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));

        var shots = new List<GameObject>();
        // Three shots take three different bullets, each still parented to the pool.
        for (int i = 0; i < 3; i++) shots.Add(pool.BulletShot(new Vector3(i, 0, 0)));
        Assert.Equal(3, shots.Distinct().Count());
        Assert.All(shots, s => Assert.Same(pool.transform, s.transform.parent));
        Host.Run(0.2f);     // they fall
        // Falling has given the first bullet a velocity, which reuse must clear.
        Assert.NotEqual(Vector3.zero, shots[0].GetComponent<Rigidbody>().velocity);

        // The fourth shot wraps round to the first bullet: active again, moved to (9,0,0) and at
        // rest.
        GameObject again = pool.BulletShot(new Vector3(9, 0, 0));
        Assert.Same(shots[0], again);
        Assert.True(again.activeSelf);
        Near(new Vector3(9, 0, 0), again.transform.position);
        Assert.Equal(Vector3.zero, again.GetComponent<Rigidbody>().velocity);
        Assert.Empty(errors);
    }

    [Fact]
    public void PropSettingRestoresThePropsPlaces()
    {
        var glass = new GameObject("Glass_1");
        glass.transform.position = new Vector3(1, 1, 0);
        var glassBody = glass.AddComponent<Rigidbody>();
        glassBody.isKinematic = true;
        var ball = new GameObject("Ball");
        ball.transform.position = new Vector3(3, 0, 0);
        ball.transform.eulerAngles = new Vector3(0, 45, 0);
        var ballBody = ball.AddComponent<Rigidbody>();
        ballBody.useGravity = false;
        var props = new GameObject("Props").AddComponent<Prop_Setting>();
        // propArr is filled directly, then the current places are saved.
        Set(props, "propArr", new[] { glass, ball });
        props.SavePropsPos_Angle();

        // Once no longer kinematic the glass falls from y 1 to below 0.5, and the ball at 2 a
        // second passes x 3.5 within half a second (3 + 2 × 0.5 = 4).
        glassBody.isKinematic = false;      // shot: it falls
        glass.transform.eulerAngles = new Vector3(0, 0, 60);
        ballBody.velocity = new Vector3(2, 0, 0);
        ballBody.angularVelocity = new Vector3(0, 5, 0);
        Host.Run(0.5f);
        Assert.True(glass.transform.position.y < 0.5f && ball.transform.position.x > 3.5f);

        // Loading restores positions and rotations, makes the glass kinematic again as it was when
        // saved, and zeroes the ball's linear and angular velocity.
        props.LoadPropsPos_Angle();
        Near(new Vector3(1, 1, 0), glass.transform.position);
        Near(new Vector3(3, 0, 0), ball.transform.position);
        Same(Quaternion.identity, glass.transform.rotation);
        Same(Quaternion.Euler(0, 45, 0), ball.transform.rotation);
        Assert.True(glassBody.isKinematic);
        Assert.Equal(Vector3.zero, ballBody.velocity);
        Assert.Equal(Vector3.zero, ballBody.angularVelocity);
        Assert.Empty(errors);
    }

    [Fact]
    public void ShakeHeadAndStartShakingShakeAndReturn()
    {
        var charactor = new GameObject("Charactor");
        charactor.transform.position = new Vector3(0, 0, -10);
        Camera cam = MainCamera(Vector3.zero);
        cam.transform.SetParent(charactor.transform, false);
        cam.transform.localPosition = new Vector3(0, 1.5f, 0);
        Game_Mgr.Instance = null;
        var gm = new GameObject("Game_Mgr").AddComponent<Game_Mgr>();   // Awake keeps the camera's place
        gm.enabled = false;     // no Start: it needs the whole scene
        Assert.Same(gm, Game_Mgr.Instance);
        // oriCamPos holds the camera's local position (0,1.5,0), not its world position
        // (0,1.5,-10).
        Near(new Vector3(0, 1.5f, 0), Game_Mgr.oriCamPos);
        var head = new GameObject("ShakeHead").AddComponent<ShakeHead>();
        Host.Frame();

        // Runs 90 frames, 1.5 s at 60 a second, and records the value after each frame.
        List<float> Track(Func<float> x)
        {
            var seen = new List<float>();
            for (int i = 0; i < 90; i++) { Host.Frame(); seen.Add(x()); }
            return seen;
        }

        // The head shake moves the camera 0.5 to the right at once, swings to 0.5 to the left
        // within the 90 frames, and ends back at the stored place.
        head.StartShaking();
        Assert.Equal(0.5f, cam.transform.localPosition.x, 4);
        List<float> xs = Track(() => cam.transform.localPosition.x);
        Assert.Contains(xs, x => Math.Abs(x + 0.5f) < 1e-4f);
        Near(new Vector3(0, 1.5f, 0), cam.transform.localPosition);
        head.StartShaking();
        Host.Run(0.2f);     // a tenth of a second of shaking
        Near(new Vector3(0, 1.5f, 0), cam.transform.localPosition);

        var sign = new GameObject("Sign");
        sign.transform.localPosition = new Vector3(1, 2, 3);
        // Shaking the sign by 0.2 moves x from 1 to 1.2 at once, swings it to 1 - 0.2 = 0.8, and
        // returns it to (1,2,3).
        gm.StartShaking(sign, 0.2f, 0.05f);
        Assert.Equal(1.2f, sign.transform.localPosition.x, 4);
        xs = Track(() => sign.transform.localPosition.x);
        Assert.Contains(xs, x => Math.Abs(x - 0.8f) < 1e-4f);
        Near(new Vector3(1, 2, 3), sign.transform.localPosition);

        // Half a second of shaking takes half a second, and leaves the manager's other waits be.
        var shield = new GameObject("Shield");
        gm.ObjDelayOFF(shield, 0.3f);
        gm.StartShaking(sign, 0.2f, 0.5f);
        Host.Run(0.6f);
        Near(new Vector3(1, 2, 3), sign.transform.localPosition);
        Assert.False(shield.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void ZoomInZoomsTo20AndBack()
    {
        Camera cam = MainCamera(Vector3.zero);
        // The main camera starts at 60 degrees, the value that zooming out must bring back.
        cam.fieldOfView = 60f;
        var menuRoot = new GameObject("SlideMenuRoot", typeof(RectTransform));
        GameObject menu = Child(menuRoot, "SlideMenu", typeof(RectTransform), typeof(Animator));
        var slide = menu.AddComponent<SlideButton>();
        slide.Btn_SlideArrow = Child(menu, "SlideArrow", typeof(RectTransform));
        slide.Btn_Stop = Child(menu, "Stop", typeof(RectTransform));
        slide.Btn_CP = Child(menu, "CP", typeof(RectTransform));
        Set(slide, "Img_ButtonSelect", Child(menu, "Img_ButtonSelect", typeof(RectTransform)));
        var mgr = new GameObject("Game_Mgr");
        // Game_Mgr stays inactive so it runs no Awake; it is needed only to hold SlideMenu.
        mgr.SetActive(false);
        Game_Mgr.Instance = mgr.AddComponent<Game_Mgr>();
        Game_Mgr.Instance.SlideMenu = slide;
        var lens = new GameObject("img_Lens");
        lens.SetActive(false);
        var zoom = new GameObject("ZoomIN").AddComponent<ZoomIN>();
        Set(zoom, "img_Lens", lens);
        Host.Frame();

        // Zooming in shows the lens at once; after 0.2 s the field of view is partway from 60 down
        // to 20 and the slide menu is hidden.
        zoom.Zoom_in();
        Assert.True(lens.activeSelf);
        Host.Run(0.2f);
        Assert.InRange(cam.fieldOfView, 21f, 59f);
        Assert.False(menu.activeSelf);
        // By 1.2 s the view rests at 20, the menu is back and its root is scaled to 0.3.
        Host.Run(1f);
        Assert.Equal(20f, cam.fieldOfView);
        Assert.True(menu.activeSelf);
        Near(Vector3.one * 0.3f, menuRoot.transform.localScale);

        // Zooming out hides the lens and returns to 60, with the menu root back at scale 1.
        zoom.Zoom_out();
        Assert.False(lens.activeSelf);
        Host.Run(1f);
        Assert.Equal(60f, cam.fieldOfView);
        Assert.True(menu.activeSelf);
        Near(Vector3.one, menuRoot.transform.localScale);

        // Zooming out halfway through a zoom in ends the zoom in.
        zoom.Zoom_in();
        Host.Run(0.2f);
        zoom.Zoom_out();
        Host.Run(1f);
        Assert.True(cam.fieldOfView == 60f && menu.activeSelf);
        Near(Vector3.one, menuRoot.transform.localScale);
        Assert.Empty(errors);
    }

    [Fact]
    public void LightFlickerTogglesItsLight()
    {
        var flicker = new GameObject("MuzzleFlash").AddComponent<WFX_LightFlicker>();
        Light light = flicker.GetComponent<Light>();
        var states = new List<bool>();
        // Samples light.enabled after each of 60 frames, one second in all.
        for (int i = 0; i < 60; i++) { Host.Frame(); states.Add(light.enabled); }

        // The light is off after the first frame.
        Assert.False(states[0]);
        var runs = new List<int> { 1 };
        // runs holds the lengths of the stretches of consecutive frames with the same state.
        for (int i = 1; i < states.Count; i++)
            if (states[i] == states[i - 1]) runs[runs.Count - 1]++; else runs.Add(1);
        Assert.InRange(runs.Count, 12, 21);                 // 0.05 s a state, in whole frames
        // 0.05 s at 60 frames a second is 3 frames, so every complete run lasts 3 or 4 frames; the
        // last run is cut off where sampling stops and is left out.
        Assert.All(runs.Take(runs.Count - 1), r => Assert.InRange(r, 3, 4));
        Assert.Empty(errors);
    }

    [Fact]
    public void AutoDestructDestroysOrDeactivatesOnceParticlesAreDead()
    {
        Game_Mgr.clearAllBullet = false;
        var destroy = new GameObject("Impact").AddComponent<CFX_AutoDestructShuriken>().gameObject;
        var keep = new GameObject("Spark").AddComponent<CFX_AutoDestructShuriken>();
        keep.OnlyDeactivate = true;
        // Both effects are still up after 0.9 s; by 1.7 s the plain one is destroyed and the
        // OnlyDeactivate one is only inactive.
        Host.Run(0.9f);
        Assert.True(destroy != null && keep.gameObject.activeSelf);
        Host.Run(0.8f);
        Assert.True(destroy == null);
        Assert.True(keep != null);
        Assert.False(keep.gameObject.activeSelf);

        keep.gameObject.SetActive(true);    // a pooled effect plays again
        // Reactivated, it keeps the same timing again, so its countdown restarts on every
        // activation.
        Host.Run(0.9f);
        Assert.True(keep.gameObject.activeSelf);
        Host.Run(0.8f);
        Assert.False(keep.gameObject.activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void DelayHitboxFollowsOnPage3Only()
    {
        // With latency_sec at 0, each 0.1 s run finds the hitbox where the target now is.
        Game_Mgr.latency_sec = 0f;
        Game_Mgr.eNowGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE2;
        var target = new GameObject("Player");
        target.transform.position = new Vector3(1, 2, 3);
        target.transform.eulerAngles = new Vector3(0, 90, 0);
        var hitbox = new GameObject("Hitbox").AddComponent<DelayHitbox>();
        hitbox.target = target;
        // In page 2 the hitbox never leaves the origin.
        Host.Run(0.1f);
        Near(Vector3.zero, hitbox.transform.position);

        Game_Mgr.eNowGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE3;
        // In page 3 it sits half a unit along +x from the target, the target's forward after its
        // 90 degree turn, and takes the target's rotation: (1,2,3) gives (1.5,2,3).
        Host.Run(0.1f);
        Near(new Vector3(1.5f, 2, 3), hitbox.transform.position);
        Same(target.transform.rotation, hitbox.transform.rotation);
        target.transform.position = new Vector3(4, 2, 3);
        Host.Run(0.1f);
        Near(new Vector3(4.5f, 2, 3), hitbox.transform.position);

        // Back in page 1 it stops following: the target moves to the origin and the hitbox stays
        // at (4.5,2,3).
        Game_Mgr.eNowGameState = Game_Mgr.GAMESTATE.GAMESTATE_PAGE1;
        target.transform.position = Vector3.zero;
        Host.Run(0.1f);
        Near(new Vector3(4.5f, 2, 3), hitbox.transform.position);
        Assert.Empty(errors);
    }

    /// <summary>
    /// For every member of E, play must produce exactly that member's clip on the given source and
    /// leave mute and loop off; both are set true first, so turning them off is the play's doing.
    /// </summary>
    static void Channel<E>(AudioSource source, Action<E> play) where E : Enum
    {
        foreach (E e in Enum.GetValues(typeof(E)))
        {
            source.mute = source.loop = true;
            Assert.Equal(new[] { e.ToString() }, Played(() => play(e)));
            Assert.Equal(e.ToString(), source.clip.name);
            Assert.False(source.mute || source.loop);
        }
    }

    [Fact]
    public void SoundMgrChannelsPlayTheClipOfTheirMember()
    {
        // Instance is cleared, so the Same check after the first frame shows the new manager
        // registering itself.
        SoundMgr.Instance = null;
        var sm = new GameObject("SoundMgr").AddComponent<SoundMgr>();
        sm.UI_audioclip = Clips(typeof(SoundMgr.eUI_SOUND));
        sm.EFT_audioclip = Clips(typeof(SoundMgr.eEFT_SOUND));
        sm.EFT_audioclip2 = Clips(typeof(SoundMgr.eEFT_SOUND2));
        sm.EFT_audioclip3 = Clips(typeof(SoundMgr.eEFT_SOUND3));
        sm.UI_Sound = Source(sm, "UI");
        sm.Eft_Sound = Source(sm, "Eft");
        sm.Eft_Sound2 = Source(sm, "Eft2");
        sm.Eft_Sound3 = Source(sm, "Eft3");
        Host.Frame();
        Assert.Same(sm, SoundMgr.Instance);

        Channel<SoundMgr.eUI_SOUND>(sm.UI_Sound, e => sm.Play_UIsound(e));
        Channel<SoundMgr.eEFT_SOUND>(sm.Eft_Sound, sm.Play_Eftsound);
        Channel<SoundMgr.eEFT_SOUND2>(sm.Eft_Sound2, sm.Play_Eftsound2);
        Channel<SoundMgr.eEFT_SOUND3>(sm.Eft_Sound3, sm.Play_Eftsound3);
        // The default UI sound is eUI_SOUND_BTN; Play_MoveSound plays eUI_SOUND_MISS and leaves
        // UI_audioclip[1] on the UI channel.
        Assert.Equal(new[] { "eUI_SOUND_BTN" }, Played(() => sm.Play_UIsound()));
        Assert.Equal(new[] { "eUI_SOUND_MISS" }, Played(sm.Play_MoveSound));
        Assert.Same(sm.UI_audioclip[1], sm.UI_Sound.clip);

        // With seed 11, thirty screams play one clip each and between them use all three scream
        // clips.
        Random.InitState(11);
        List<string> screams = Played(() => { for (int i = 0; i < 30; i++) sm.ScreamSound(); });
        Assert.Equal(30, screams.Count);
        Assert.Equal(new[] { "eEFT_SOUND_MANSCREAM1", "eEFT_SOUND_MANSCREAM2", "eEFT_SOUND_MANSCREAM3" }, screams.Distinct().OrderBy(s => s));
        Assert.Empty(errors);
    }

    [Fact]
    public void BackgroundMusicPlaysAndSetsVolumes()
    {
        BackgroundMusic.Instance = null;
        BackgroundMusic music = null;
        Host.Build(() =>
        {
            music = new GameObject("BackgroundMusic").AddComponent<BackgroundMusic>();
            music.Music_audioclip = Clips(typeof(BackgroundMusic.Music_SOUND));
            music.Music2_audioclip = Clips(typeof(BackgroundMusic.Music_SOUND2));
            music.Music_Sound = Source(music, "Music");
            music.Music_Sound2 = Source(music, "Music2");
        });
        // Building the object sets Instance to it.
        Assert.Same(music, BackgroundMusic.Instance);

        // Play_Music defaults to Ambient; given a member it plays that clip, without looping and
        // at full volume.
        Assert.Equal(new[] { "Ambient" }, Played(() => music.Play_Music()));
        Assert.Equal(new[] { "Intensity_2" }, Played(() => music.Play_Music(BackgroundMusic.Music_SOUND.Intensity_2)));
        Assert.False(music.Music_Sound.loop);
        Assert.Equal(1f, music.Music_Sound.volume);

        // Play_Music2 plays the looping heartbit on the second source and lowers the first to 0.5,
        // leaving its clip in place.
        Assert.Equal(new[] { "heartbit" }, Played(() => music.Play_Music2()));
        Assert.True(music.Music_Sound2.loop);
        Assert.Equal(0.5f, music.Music_Sound.volume);
        Assert.Equal("Intensity_2", music.Music_Sound.clip.name);

        // The two volume setters write straight through to their sources.
        music.MusicVolume(0.3f);
        music.Music2Volume(0.7f);
        Assert.Equal(0.3f, music.Music_Sound.volume);
        Assert.Equal(0.7f, music.Music_Sound2.volume);
        Assert.Empty(errors);
    }

    [Fact]
    public void ClickHelpersFindThe2DObjectAndTheRay()
    {
        var panel = new GameObject("Btn_Start");
        panel.transform.position = new Vector3(100, 200, 0);
        // The 50 by 50 box around (100,200) spans 75 to 125 in x and 175 to 225 in y, so (110,215)
        // hits the panel and (300,300) hits nothing.
        panel.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
        Host.Frame();
        Assert.Same(panel, Game_Mgr.GetCilckGameObject2D(new Vector3(110, 215, 0)));
        Assert.True(Game_Mgr.GetCilckGameObject2D(new Vector3(300, 300, 0)) == null);

        Camera cam = MainCamera(new Vector3(0, 1, -10));
        // Turning the camera by 10 degrees leaves the result alone: the direction runs from the
        // camera's position to the point and is normalized.
        cam.transform.eulerAngles = new Vector3(0, 10, 0);
        var point = new Vector3(2, 3, 5);
        Vector3 dir = Game_Mgr.GetCilckDirect3D(point);
        Near((point - cam.transform.position).normalized, dir, 1e-4f);
        Assert.Empty(errors);
    }

    [Fact]
    public void InputModulesClickButtons()
    {
        int clicks = 0;
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        GameObject button = Child(canvas, "Btn_Start", typeof(RectTransform), typeof(Image), typeof(Button));
        // With no main camera the button's position is its pixel: centred at (540,960) and 300 by
        // 120, it covers x 390 to 690 and y 900 to 1020.
        button.transform.position = new Vector3(540, 960, 0);
        ((RectTransform)button.transform).sizeDelta = new Vector2(300, 120);
        button.GetComponent<Button>().onClick.AddListener(() => clicks++);
        var custom = new GameObject("EventSystem", typeof(EventSystem), typeof(CustomInputModule));

        // (600,1000) lies inside and clicks once; (100,100) lies outside and does not.
        Host.Click(600, 1000);
        Host.Run(0.1f);
        Assert.Equal(1, clicks);
        Host.Click(100, 100);
        Host.Run(0.1f);
        Assert.Equal(1, clicks);
        Host.SetFocus(false);
        Host.Click(540, 960);
        Host.Run(0.1f);
        Assert.Equal(1, clicks);        // no focus: CustomInputModule does nothing

        // With the first EventSystem switched off and focus back, a new one with
        // OnlyMouseInputModule clicks the button again.
        custom.SetActive(false);
        new GameObject("EventSystem", typeof(EventSystem), typeof(OnlyMouseInputModule));
        Host.SetFocus(true);
        Host.Click(540, 960);
        Host.Run(0.1f);
        Assert.Equal(2, clicks);
        Assert.Empty(errors);
    }
}
