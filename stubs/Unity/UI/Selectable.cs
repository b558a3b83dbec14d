// Stand-in for UnityEngine.UI's Selectable and its controls (Unity UI): values and events are kept; the host's `click` invokes Button.onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // As in the editor, a selectable's target graphic is its own object's one.
        public Image image => GetComponent<Graphic>() as Image;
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

    public class InputField : Selectable
    {
        // What is typed shows in the field's text component.
        public Text textComponent;
        string m_Text = "";
        public string text { get => m_Text; set { m_Text = value; if (textComponent != null) textComponent.text = value; } }
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
