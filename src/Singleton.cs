using UnityEngine;

/// <summary>
/// MonoBehaviour 싱글톤. 처음 쓸 때 T 이름의 GameObject를 만들어 붙이고 씬이 바뀌어도 남긴다.
/// A destroyed instance (Unity null) is made again on the next use.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T m_instance;

    public static T Instance {
        get {
            if(m_instance == null) {
                GameObject obj = new GameObject(typeof(T).Name);
                m_instance = obj.AddComponent<T>();
                DontDestroyOnLoad(obj);
            }
            return m_instance;
        }
    }
}
