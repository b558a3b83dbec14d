// Stand-in for UnityEngine.UI's Graphic, Image, RawImage, Text and LayoutElement (Unity UI): nothing is drawn; the values are kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout,
        Layout
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        // Nothing is laid out or drawn.
        public void SetAllDirty()
        {
        }

        public void Rebuild(CanvasUpdate update)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }
}
