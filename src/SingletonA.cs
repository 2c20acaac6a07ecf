using System;

/// <summary>
/// 일반 클래스 싱글톤. 처음 쓸 때 T의 private 생성자로 만든다.
/// </summary>
public class SingletonA<T> where T : class {

    private static readonly object m_lock = new object();
    private static volatile T m_instance;

    public static T Instance {
        get {
            if(m_instance == null) {
                lock(m_lock) {
                    if(m_instance == null) {
                        m_instance = (T)Activator.CreateInstance(typeof(T), true);
                    }
                }
            }
            return m_instance;
        }
    }
}
