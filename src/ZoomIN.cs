/*
 * Zooms the main camera in and out by stepping its field of view. It shows a lens overlay while
 * zoomed and rescales the SlideMenu to 0.3 when zoomed in and 1.0 when zoomed out. Each call stops
 * any running zoom first, so the two directions never run at once.
 */
using System.Collections;
using UnityEngine;

public class ZoomIN : MonoBehaviour {

    [Header("page3_play오브젝트 자식에 있다")]
    [SerializeField] private GameObject img_Lens;

    private float originView;

    void Start() {
        // The starting field of view is the value that EI_ZoomOut returns to.
        this.originView = Camera.main.fieldOfView;
    }


    public void Zoom_in() {
        StopAllCoroutines();
        this.img_Lens.SetActive(true);
        StartCoroutine( EI_Zoomin(20) );
    }
    public void Zoom_out() {
        StopAllCoroutines();
        this.img_Lens.SetActive(false);
        StartCoroutine( EI_ZoomOut() );
    }

    /// <summary>
    /// Steps down 1 degree per wait of at least 0.01 real seconds, then snaps to the target. From
    /// 60 that is 40 steps, and from 60.5 it overshoots to 19.5 before being set to 20.
    /// </summary>
    private IEnumerator EI_Zoomin(float targetView) {
        Game_Mgr.Instance.SlideMenu.Release();

        while(Camera.main.fieldOfView > targetView) {
            yield return new WaitForSecondsRealtime(0.01f);
            Camera.main.fieldOfView -= 1.0f;
        }

        Game_Mgr.Instance.SlideMenu.SetScale(0.3f);
        Game_Mgr.Instance.SlideMenu.initialize();
        Camera.main.fieldOfView = targetView;
    }

    private IEnumerator EI_ZoomOut() {
        Game_Mgr.Instance.SlideMenu.Release();

        while(Camera.main.fieldOfView < this.originView) {
            yield return new WaitForSecondsRealtime(0.01f);
            Camera.main.fieldOfView += 1.0f;
        }

        Game_Mgr.Instance.SlideMenu.SetScale(1.0f);
        Game_Mgr.Instance.SlideMenu.initialize();
        Camera.main.fieldOfView = this.originView;
    }
}
