/*
 * Tracks shield health, which starts at 1000 each time the gauge is enabled. Damage shrinks the
 * bar width to match, and at zero the shield is lowered through Page3.ShieldDown.
 */
using UnityEngine;

public class ShieldGauge : MonoBehaviour
{
    public RectTransform Gauge;
    private float hp;

    public void OnEnable()
    {
        hp = 1000;
        // The bar width equals hp directly, so full health is 1000 units wide.
        Gauge.sizeDelta = new Vector3(hp, Gauge.sizeDelta.y, 1);
    }

    public void Damage(float dam)
    {
        hp -= dam;
        // On a break the bar keeps its last width until OnEnable resets it.
        if(hp <= 0)
        {
            Break();    
        }
        else
        {
            Gauge.sizeDelta = new Vector3(hp, Gauge.sizeDelta.y, 1);
        }
    }

    private void Break()
    {
        Game_Mgr.Instance.page3.ShieldDown();
    }
}
