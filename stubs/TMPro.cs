// Stand-in for the TMPro (TextMesh Pro) namespace: the scripts import it but use none of its members.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Text { }
}
