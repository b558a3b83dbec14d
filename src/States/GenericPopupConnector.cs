/*
 * Fills the popup prefab's header and button texts, attaches the main and cancel callbacks, and
 * reparents optional content so it stretches over the content area.
 */
using Common.Managers.States.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace States {
    public class GenericPopupConnector : UIConnector {
        public MultipleText headerText;
        public MultipleText buttonText;
        public Button mainButton;
        public Button cancelButton;
        public GameObject contentParent;
        public Image ribbon;

        public void Init(GenericPopup.GenericPopupParam param) {
            Init(param.headerText, param.buttonText, param.content, param.action, param.onCancel);
        }

        /// <summary>
        /// Only adds listeners, so every call adds another listener to mainButton.
        /// </summary>
        public void Init(string headerText, string buttonText, GameObject content, Action action, Action onCancel) {
            this.headerText.text = headerText;
            this.buttonText.text = buttonText;
            mainButton.AddClickListener(action);
            // The cancel button is optional in the prefab; when present, it stays visible only if
            // an onCancel callback was given.
            if (cancelButton != null) {
                cancelButton.AddClickListener(onCancel);
                cancelButton.gameObject.SetActive(onCancel != null);
            }

            // The content must carry a RectTransform.
            if (content != null) {
                content.transform.SetParent(contentParent.transform);
                content.transform.localScale = Vector3.one;
                // Zero offsets make the content fill its anchors inside contentParent.
                content.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                content.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                // Moves the content's local position through WithZ(-100), changing only its Z
                // value.
                content.GetComponent<RectTransform>().transform.localPosition = content.GetComponent<RectTransform>().transform.localPosition.WithZ(-100);
            }
        }
    }
}
