// Stand-in for UnityEngine.UI's Selectable and its controls (Unity UI): values and events are kept; the host's `click` invokes Button.onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        // As in the editor, a selectable left without a target graphic takes its own object's one.
        public Image image
        {
            get
            {
                if (targetGraphic == null)
                {
                    targetGraphic = GetComponent<Graphic>();
                }
                return targetGraphic as Image;
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    public class Slider : Selectable
    {
        public float value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    }

    public class Scrollbar : Selectable
    {
        public float value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    }

    public class Dropdown : Selectable
    {
        public int value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
    }

    public class InputField : Selectable
    {
        public string text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
    }
}
