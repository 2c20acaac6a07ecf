using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;
using UnityEngine;

/// <summary>
/// 센서 보드와 아케이드 키패드가 붙은 시리얼 포트.
/// Lines are read on a thread and handed to the game in Update, on the main thread:
/// "T,r1,r2,r3,r4" is a shot (four readings, through FMath.MathFour), "K,&lt;key&gt;" a keypad key.
/// </summary>
public class MHSerialInterface : Singleton<MHSerialInterface> {

    /// <summary>True once a board is there (the port opened, or the launcher's serial.txt was found).</summary>
    public static bool bIsSeriaPort = false;

    /// <summary>The board's id, read from the launcher's settings by Game_Mgr.</summary>
    public static string strMachineID = "";

    private SSerial m_serial;
    private Thread m_reader;
    private readonly ConcurrentQueue<string> m_lines = new ConcurrentQueue<string>();
    private volatile string m_strReadError;

    private Action<float, float, bool> m_touchEnded;
    private Action<string> m_keypadBegan;

    /// <summary>
    /// Opens the port config.json names ("port", under Application.persistentDataPath, and
    /// "baudrate") and starts the reader. A port that is already open is kept.
    /// </summary>
    public void StartA() {
        if(m_serial != null && m_serial.serialPort != null && m_serial.serialPort.IsOpen) {
            return;
        }

        SSerial serial = new SSerial();
        serial.strPortName = PortPath(SingletonA<Config>.Instance.GetValueString("port"));
        serial.baudRate = SingletonA<Config>.Instance.GetValueInt("baudrate");
        serial.parity = Parity.None;
        serial.dataBits = 8;
        serial.stopBits = StopBits.One;

        try {
            serial.serialPort = new SerialPort(serial.strPortName, serial.baudRate, serial.parity, serial.dataBits, serial.stopBits);
            serial.serialPort.NewLine = "\n";
            serial.serialPort.ReadTimeout = 100;    // the reader looks at bClosing this often
            serial.serialPort.Open();
        }
        catch(Exception e) {
            Debug.LogError("MHSerialInterface: cannot open " + serial.strPortName + ": " + e.Message);
            return;
        }

        m_serial = serial;
        bIsSeriaPort = true;
        m_reader = new Thread(ReadLines);
        m_reader.IsBackground = true;
        m_reader.Name = "MHSerialInterface";
        m_reader.Start(serial);
    }

    public void SetCallbackTouchEnded(Action<float, float, bool> callback) {
        m_touchEnded = callback;
    }

    public void SetCallbackKeypadBegan(Action<string> callback) {
        m_keypadBegan = callback;
    }

    /// <summary>
    /// Stops the reader and closes the port. Lines not yet handed over are dropped.
    /// </summary>
    public void Release() {
        SSerial serial = m_serial;
        if(serial == null || serial.bClosing) {
            return;
        }

        Volatile.Write(ref serial.bClosing, true);
        if(m_reader != null) {
            m_reader.Join(1000);
            m_reader = null;
        }
        try {
            serial.serialPort.Close();
        }
        catch(Exception e) {
            Debug.LogError("MHSerialInterface: closing " + serial.strPortName + ": " + e.Message);
        }
        bIsSeriaPort = false;
        m_lines.Clear();
    }

    private void Update() {
        string error = m_strReadError;
        if(error != null) {
            m_strReadError = null;
            Debug.LogError("MHSerialInterface: " + error);
        }

        string line;
        while(m_lines.TryDequeue(out line)) {
            HandLine(line);
        }
    }

    private void OnDestroy() {
        Release();
    }

    /// <summary>
    /// A path under persistentDataPath (MHFileManager); a Windows port name ("COM3") is used as it is.
    /// On Linux the path may be a link to the device, such as the board stand-in's pty.
    /// </summary>
    private static string PortPath(string name) {
        if(string.IsNullOrEmpty(name)) {
            return "";
        }
        if(name.StartsWith("COM", StringComparison.OrdinalIgnoreCase)) {
            return name;
        }
        return Path.GetFullPath(MHFileManager.PathForDocumentsFile(name));
    }

    /// <summary>
    /// 리더 스레드: reads lines until Release sets bClosing or the port fails.
    /// </summary>
    private void ReadLines(object state) {
        SSerial serial = (SSerial)state;
        while(!Volatile.Read(ref serial.bClosing)) {
            try {
                string line = serial.serialPort.ReadLine().Trim();
                if(line.Length > 0) {
                    m_lines.Enqueue(line);
                }
            }
            catch(TimeoutException) {
            }
            catch(Exception e) {
                if(!Volatile.Read(ref serial.bClosing)) {
                    m_strReadError = "reading " + serial.strPortName + " stopped: " + e.Message;
                }
                return;
            }
        }
    }

    /// <summary>
    /// One line to the game: a shot to the touch-ended callback, a key to the keypad callback.
    /// </summary>
    private void HandLine(string line) {
        string[] items = line.Split(',');
        if(items[0] == "T" && items.Length == 5) {
            double[] readings = new double[4];
            bool bRead = true;
            for(int i = 0; i < 4; i++) {
                bRead &= double.TryParse(items[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out readings[i]);
            }
            if(bRead) {
                double[] xy = SingletonA<FMath>.Instance.MathFour(readings);
                if(m_touchEnded != null) {
                    m_touchEnded((float)xy[0], (float)xy[1], false);
                }
                return;
            }
        }
        else if(items[0] == "K" && items.Length == 2 && items[1].Length > 0) {
            if(m_keypadBegan != null) {
                m_keypadBegan(items[1]);
            }
            return;
        }
        Debug.LogError("MHSerialInterface: unreadable line \"" + line + "\"");
    }
}
