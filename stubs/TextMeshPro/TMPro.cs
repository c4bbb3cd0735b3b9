// Stand-in for TextMesh Pro (TMPro): text components keep their text and colour; nothing is drawn.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
