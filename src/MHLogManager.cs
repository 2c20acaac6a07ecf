using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 로그 파일 Output/Log/yyyyMMdd.log (appended) with every message logged while it is open.
/// </summary>
public static class MHLogManager {

    private static readonly object m_lock = new object();
    private static StreamWriter m_writer;

    /// <summary>
    /// 오늘 날짜의 로그 파일을 열고 로그를 받기 시작한다. A second call while open does nothing.
    /// </summary>
    public static void LoadLog() {
        lock(m_lock) {
            if(m_writer != null) {
                return;
            }

            MHFileManager.CreateDirectory("Output/Log");
            string path = MHFileManager.PathForDocumentsFile(string.Format("Output/Log/{0:yyyyMMdd}.log", DateTime.Now));
            m_writer = new StreamWriter(path, true);
            m_writer.AutoFlush = true;
            Application.logMessageReceived += OnLogMessage;
        }
    }

    /// <summary>
    /// 로그 받기를 멈추고 파일을 닫는다.
    /// </summary>
    public static void Destroy() {
        lock(m_lock) {
            Application.logMessageReceived -= OnLogMessage;
            if(m_writer != null) {
                m_writer.Dispose();
                m_writer = null;
            }
        }
    }

    private static void OnLogMessage(string condition, string stackTrace, LogType type) {
        lock(m_lock) {
            if(m_writer == null) {
                return;
            }

            m_writer.WriteLine("[{0:yyyy-MM-dd HH:mm:ss.fff}] [{1}] {2}", DateTime.Now, type, condition);
            if((type == LogType.Error || type == LogType.Exception) && !string.IsNullOrEmpty(stackTrace)) {
                m_writer.WriteLine(stackTrace);
            }
        }
    }
}
