// Stand-in for the Unity engine: the host's calls (what the Unity player and editor do), used only
// by example/ and tests/: scenes and assets, the frame loop, input, and a description of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        public static bool QuitRequested => Application.quitRequested;

        // Destroys every object and clears scenes, assets, time, input and the quit request.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void RegisterAsset(string path, Object asset) => Engine.assets[path] = asset;

        // Objects made inside make() form an asset (a prefab): they are not in any scene and get no
        // messages until instantiated.
        public static GameObject Prefab(Func<GameObject> make)
        {
            bool was = Engine.buildingAsset;
            Engine.buildingAsset = true;
            try { return make(); }
            finally { Engine.buildingAsset = was; }
        }

        // Objects made inside build() get Awake and OnEnable once all of them stand, as in a scene.
        public static void Build(Action build) => Engine.Build(build);

        public static void LoadFirstScene(string name) => Engine.LoadScene(name);

        public static void Frame(float seconds = FrameTime) => Engine.Frame(seconds);

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Frame();
        }

        public static void KeyDown(KeyCode key) => Input.pending.Enqueue((key, true));

        public static void KeyUp(KeyCode key) => Input.pending.Enqueue((key, false));

        public static void PressKey(KeyCode key)
        {
            KeyDown(key);
            KeyUp(key);
        }

        public static void Type(string text) => Input.pendingText += text;

        public static void MovePointer(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void Click(float x, float y)
        {
            MovePointer(x, y);
            PressKey(KeyCode.Mouse0);
        }

        public static void SetFocus(bool focused) => Application.isFocused = focused;

        // Every active Text, InputField and Button with its text, every other active Image with its
        // size and alpha, and every active collider with its point on the screen (pixels, y from the
        // bottom).
        public static string Describe()
        {
            var sb = new StringBuilder();
            var inv = CultureInfo.InvariantCulture;
            Camera cam = Camera.main;
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy || g.m_PendingDestroy) continue;
                Vector2 p = g.transform is RectTransform rt ? rt.ScreenPoint(cam) : (Vector2)g.transform.position;
                if (g.GetComponent<Button>() != null)
                    sb.AppendLine(string.Format(inv, "button {0} \"{1}\" at {2:0} {3:0}", Path(g), g.GetComponentInChildren<Text>()?.text, p.x, p.y));
                else if (g.GetComponent<InputField>() is InputField f)
                    sb.AppendLine(string.Format(inv, "input {0} \"{1}\"{2} at {3:0} {4:0}", Path(g), f.text, f.isFocused ? " (focused)" : "", p.x, p.y));
                else if (g.GetComponent<Text>() is Text t && t.text != "" && g.transform.parent?.GetComponent<Button>() == null)
                    sb.AppendLine(string.Format(inv, "text {0} \"{1}\"", Path(g), t.text));
                else if (g.GetComponent<Image>() is Image i && g.transform is RectTransform r)
                    sb.AppendLine(string.Format(inv, "image {0} {1:0}x{2:0} alpha {3:0.00} at {4:0} {5:0}", Path(g), r.ScreenSize.x, r.ScreenSize.y, i.color.a, p.x, p.y));
                if (g.GetComponent<Collider>() is Collider c && c.enabled && cam != null)
                {
                    Vector3 s = cam.WorldToScreenPoint(c.bounds.center);
                    if (s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height)
                        sb.AppendLine(string.Format(inv, "collider {0} at {1:0} {2:0}", Path(g), s.x, s.y));
                }
            }
            return sb.ToString();
        }

        static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
    }
}
