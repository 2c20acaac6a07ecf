/*
 * Drives MHSerialInterface through its singleton against a Python board process, which links a
 * serial port and reads newline-ended commands from a board.in file in a temp data folder. The
 * FMath tests write an edited config.json into a data folder and call the private ClickDebug by
 * reflection over a grid of screen points. Other tests check that a missing port is logged and
 * that quitting releases the port. UnityEngine.Host.Reset brackets the tests so that no serial
 * object or quit request carries over between them. A Board must exist before StartA is called, so
 * the port is there to open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The sensor board and keypad: MHSerialInterface over the board stand-in (stubs/board.py),
/// FMath's round trip, and Release on quit.
/// </summary>
public class SerialTests {

    /// <summary>board.py running in a temp folder holding a copy of the repository's config.json.</summary>
    sealed class Board : IDisposable {
        /// <summary>
        /// Owned by the Board and disposed last, after the process that works in it is gone.
        /// </summary>
        readonly DataFolder m_data;
        readonly Process m_process;

        public string Dir => m_data.Dir;

        /// <summary>
        /// Host.Reset runs before the process starts, so no serial object from an earlier test is
        /// still holding a port; if no output line arrives within 5 seconds, the constructor fails
        /// its assertion.
        /// </summary>
        public Board() {
            string root = DataFolder.RepoRoot;
            m_data = new DataFolder();
            ProcessStartInfo info = new ProcessStartInfo("python3");
            info.ArgumentList.Add(Path.Combine(root, "stubs", "board.py"));
            info.WorkingDirectory = Dir;
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            UnityEngine.Host.Reset();
            m_process = Process.Start(info);
            // The first line is printed once the port is linked and board.in is made.
            var first = m_process.StandardOutput.ReadLineAsync();
            Assert.True(first.Wait(5000), "board.py did not start");
        }

        /// <summary>
        /// Opens and closes board.in on each call, so the whole command string goes in one write.
        /// </summary>
        public void Send(string commands) {
            using(FileStream fifo = new FileStream(Path.Combine(Dir, "board.in"), FileMode.Open, FileAccess.Write)) {
                byte[] bytes = Encoding.ASCII.GetBytes(commands);
                fifo.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// The port is released while board.py still holds the other end; Kill(true) also ends
        /// child processes, and the folder is deleted only after the process has exited.
        /// </summary>
        public void Dispose() {
            Singleton<MHSerialInterface>.Instance.Release();
            m_process.Kill(true);
            m_process.WaitForExit();
            UnityEngine.Host.Reset();   // destroys the serial object and clears a quit request
            m_data.Dispose();
        }
    }

    /// <summary>
    /// Reads the private m_serial field by reflection, and returns null when no SSerial was
    /// created.
    /// </summary>
    static System.IO.Ports.SerialPort OpenPort() {
        FieldInfo field = typeof(MHSerialInterface).GetField("m_serial", BindingFlags.NonPublic | BindingFlags.Instance);
        SSerial serial = (SSerial)field.GetValue(Singleton<MHSerialInterface>.Instance);
        return serial == null ? null : serial.serialPort;
    }

    [Fact]
    public void ShotAndKeyArriveThroughTheBoard() {
        using(Board board = new Board()) {
            // Cleared first, so the later assertion shows that StartA set it.
            MHSerialInterface.bIsSeriaPort = false;
            float[] shot = null;
            string key = null;
            MHSerialInterface serial = Singleton<MHSerialInterface>.Instance;
            serial.StartA();
            serial.SetCallbackTouchEnded((x, y, isMouse) => shot = new float[] { x, y, isMouse ? 1 : 0 });
            serial.SetCallbackKeypadBegan(k => key = k);
            Assert.True(MHSerialInterface.bIsSeriaPort);

            // Both commands go in one write; the shot is given as 540, 960.
            board.Send("shot 540 960\nkey S\n");
            Stopwatch watch = Stopwatch.StartNew();
            // Frames are pumped every 10 ms until both callbacks have fired or 5 seconds have
            // passed.
            while((shot == null || key == null) && watch.ElapsedMilliseconds < 5000) {
                UnityEngine.Host.Frame();
                Thread.Sleep(10);
            }

            Assert.NotNull(shot);
            Assert.InRange(shot[0], 540 - 3, 540 + 3);
            // y is shifted by 1920, so 960 comes back as -960, and anything from -963 to -957
            // passes.
            Assert.InRange(shot[1], 960 - 1920 - 3, 960 - 1920 + 3);
            // isMouse was stored as 1 or 0, and a board shot must report 0.
            Assert.Equal(0, shot[2]);
            Assert.Equal("S", key);
        }
    }

    /// <summary>
    /// Points near both edges and through the middle of each axis.
    /// </summary>
    static readonly int[] GridX = { 3, 17, 100, 540, 980, 1077 };
    static readonly int[] GridY = { 3, 100, 850, 960, 1820, 1917 };

    /// <summary>
    /// ClickDebug turns a screen point (y from the bottom) into four readings and back through
    /// MathFour, which gives y - 1920.
    /// </summary>
    static void AssertRoundTrip(JObject config, double tolerance) {
        using(DataFolder data = new DataFolder(false)) {
            File.WriteAllText(Path.Combine(data.Dir, "config.json"), config.ToString());
            // The config is written before the folder is put to use, so FMath finds it there.
            DataFolder.Use(data.Dir);
            FMath math = SingletonA<FMath>.Instance;
            MethodInfo clickDebug = typeof(FMath).GetMethod("ClickDebug", BindingFlags.NonPublic | BindingFlags.Instance);
            // Misses are gathered so that a single failure lists every bad point.
            List<string> misses = new List<string>();
            foreach(int x in GridX) {
                foreach(int y in GridY) {
                    double[] xy = (double[])clickDebug.Invoke(math, new object[] { new double[] { x, y } });
                    // For example, (540, 960) must come back within the tolerance of (540, -960).
                    if(Math.Abs(xy[0] - x) > tolerance || Math.Abs(xy[1] - (y - 1920)) > tolerance) {
                        misses.Add(string.Format("({0}, {1}) -> ({2:F1}, {3:F1})", x, y, xy[0], xy[1]));
                    }
                }
            }
            Assert.Empty(misses);
        }
    }

    static JObject FMathConfig(int type) {
        // Starts from the repository's config.json and overrides only the type and the geometry
        // keys.
        JObject config = JObject.Parse(File.ReadAllText(Path.Combine(DataFolder.RepoRoot, "config.json")));
        config["type"] = type;
        // screen: width, height (mm), xv, spv, mm per pixel, then the type 1 width and height.
        config["screen"] = new JArray(398.5, 708.4, 0.001, 0.343, 0.369, 398.5, 708.4);
        config["offset_1"] = new JArray(2.0, 0.0);
        config["op1"] = new JArray(0.0, 0.5);
        config["mn"] = new JArray(398.5, 708.4);
        config["offset_2"] = new JArray(2.0, 0.0);
        config["op"] = new JArray(0.0, 0.5);
        return config;
    }

    [Fact]
    public void FMathRoundTripType0() {
        AssertRoundTrip(FMathConfig(0), 3);
    }

    /// <summary>Type 1's fixed trim in ConvertXY (x * 1.0058) moves the right edge by up to 6 pixels.</summary>
    [Fact]
    public void FMathRoundTripType1() {
        AssertRoundTrip(FMathConfig(1), 7);
    }

    [Fact]
    public void MissingPortIsLoggedAndLeavesTheFlag() {
        using(DataFolder data = new DataFolder()) {
            // Clears any serial object left by an earlier test before StartA tries the port.
            UnityEngine.Host.Reset();
            MHSerialInterface.bIsSeriaPort = false;
            List<string> errors = new List<string>();
            // Gathers every logged message; the finally block removes the handler even if StartA
            // throws.
            UnityEngine.Application.LogCallback log = (message, stack, type) => errors.Add(message);
            UnityEngine.Application.logMessageReceived += log;
            try {
                Singleton<MHSerialInterface>.Instance.StartA();   // no board: config.json's port is not there
            }
            finally {
                UnityEngine.Application.logMessageReceived -= log;
                UnityEngine.Host.Reset();
            }
            Assert.False(MHSerialInterface.bIsSeriaPort);
            Assert.Contains(errors, e => e.Contains("cannot open"));
        }
    }

    [Fact]
    public void QuitGameReleasesThePort() {
        using(Board board = new Board()) {
            Singleton<MHSerialInterface>.Instance.StartA();
            System.IO.Ports.SerialPort port = OpenPort();
            Assert.True(port != null && port.IsOpen);

            // The object is made inactive before AddComponent, so Game_Mgr's Awake does not run.
            UnityEngine.GameObject obj = new UnityEngine.GameObject("Game_Mgr");
            obj.SetActive(false);   // no Awake: QuitGame needs none of the scene
            obj.AddComponent<Game_Mgr>().QuitGame();

            // QuitGame has to close the port, clear the flag and request a quit.
            Assert.False(port.IsOpen);
            Assert.False(MHSerialInterface.bIsSeriaPort);
            Assert.True(UnityEngine.Host.QuitRequested);
            UnityEngine.Object.Destroy(obj);
        }
    }
}
