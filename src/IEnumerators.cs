using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IEnumerators : Singleton<IEnumerators>
{
    public void Initailze()
    {
    }

    // FadeOut Async
    public IEnumerator FadeOutCoroutine(GameObject Obj, float fSeconds, bool bDestroy = true)
    {
        // With fSeconds 0.5 the wait is 1/255/0.5, about 0.0078 s, so each step is a frame, and
        // each step takes off that frame's share of fSeconds: the fade lasts fSeconds.
        float fFade = 1.0f / 255.0f / fSeconds;

        do
        {
            yield return new WaitForSeconds(fFade);
            // Stops quietly if the object was destroyed mid-fade, for example when a bullet list
            // is cleared.
            if (null == Obj) yield break;
            Color color = Obj.transform.GetChild(0).GetComponent<Image>().color;
            color.a = color.a - Time.deltaTime / fSeconds;
            Obj.transform.GetChild(0).GetComponent<Image>().color = color;

        } while (0 < Obj.transform.GetChild(0).GetComponent<Image>().color.a);

        if (bDestroy)
        {
            Destroy(Obj);
        }
        else
        {
            // When the object is kept, alpha goes back to 1 so it can be shown again as it was.
            Color color = Obj.transform.GetChild(0).GetComponent<Image>().color;
            color.a = 1;
            Obj.transform.GetChild(0).GetComponent<Image>().color = color;

            Obj.SetActive(false);
        }
    }

    /// <summary>
    /// Clicks the button after 0.2 s so the selection marker shows before the action runs.
    /// </summary>
    public IEnumerator DelayButtonOnClick(GameObject Btn_Obj)
    {
        yield return new WaitForSeconds(0.2f);
        Btn_Obj.GetComponent<Button>().onClick?.Invoke();
    }
}
