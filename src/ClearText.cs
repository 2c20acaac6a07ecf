/*
 * Shows or hides the assigned cleartext object through one call.
 */
using UnityEngine;


public class ClearText : MonoBehaviour
{
    public GameObject cleartext;
    public void SetActive(bool active) { cleartext.SetActive(active); }
}
