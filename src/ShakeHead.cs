using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShakeHead : MonoBehaviour
{
    Vector3 oriPos;
   
    /// <summary>
    /// Any running shake is stopped first so two overlapping shakes never leave the camera offset.
    /// </summary>
    public void StartShaking()
    {
        oriPos = Game_Mgr.oriCamPos;
        StopAllCoroutines();
        StartCoroutine(Shaking());
    }   
      
    /// <summary>
    /// Alternates ±0.5 on x a frame each side for about 0.1 s in total, then restores the original
    /// position.
    /// </summary>
    IEnumerator Shaking()
    {
        float time= 0.0f;
        while(time <= 0.1f)
        {            
            WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.0f);
            Camera.main.transform.localPosition = oriPos + new Vector3(0.5f, 0, 0);
            yield return wait;
            Camera.main.transform.localPosition = oriPos - new Vector3(0.5f, 0, 0);
            time += Time.deltaTime;
            yield return wait;
            time += Time.deltaTime;
        }
       Camera.main.transform.localPosition = oriPos;
    }
}
