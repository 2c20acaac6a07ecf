using UnityEngine;

public class NativeInternaluart : Singleton<NativeInternaluart> {

    /// <summary>
    /// 전체화면이 아니면 전체화면으로 돌린다.
    /// </summary>
    public void FullScreenCheck() {
        if(!Screen.fullScreen) {
            Screen.fullScreen = true;
        }
    }
}
