// Stand-in for TextMesh Pro's UI text (TMPro): nothing is drawn; the text is kept.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";

        public void SetText(string value)
        {
            text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
