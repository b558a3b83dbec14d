/*
 * Sets up the level popup: a header from the translated level format, a translated play label, the
 * play and cancel handlers, the content placed in the popup and optional hard-level styling. The
 * parameter overload only unpacks PassiveBoostersPopupParam into the detailed Init.
 */
using System;
using Common.Managers;
using Common.Managers.States.UI;
using GameUI;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityUtilities;
using Object = System.Object;

namespace States
{
    public class PassiveBoostersPopupConnector : UIConnector
    {
        public MultipleText headerText;
        public MultipleText buttonText;
        public Button mainButton;
        public Button cancelButton;

        public GameObject contentParent;
        public Image ribbon;

        public void Init(PassiveBoostersPopup.PassiveBoostersPopupParam param)
        {
            Init(param.level, param.content, param.action, param.onCancel, param.hard);
        }
        
        public void Init(int level, GameObject content, Action action, Action onCancel, bool isHard)
        {
            // The translated format takes the level as {0}; with the fallback text and level 12,
            // the header reads LEVEL 12.
            headerText.text = string.Format(Manager.Get<TranslationsManager>().GetText("minigame.level", "LEVEL {0}"), level);
            buttonText.text = Manager.Get<TranslationsManager>().GetText("minigame.level.play", "PLAY");
            
            mainButton.AddClickListener(action);
            if (cancelButton != null)
            {
                cancelButton.AddClickListener(onCancel);
                // The cancel button is shown only when an onCancel handler is given.
                cancelButton.gameObject.SetActive(onCancel != null);
            }
        

            if (content != null)
            {
                content.transform.SetParent(contentParent.transform);
                content.transform.localScale = Vector3.one;
                // Zero offsets make the content fill its parent's anchors, and the z of -100 keeps
                // its local x and y unchanged.
                content.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                content.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                content.GetComponent<RectTransform>().transform.localPosition =
                    content.GetComponent<RectTransform>().transform.localPosition.WithZ(-100);
            }

            if(isHard)
            {
                SetAsHard();
            }
        }

        void SetAsHard()
        {
            // Hard levels tint the ribbon with the colour named hard and add a popupHeader
            // instance under the ribbon.
            ribbon.color = Manager.Get<ColorManager>().GetColorForName("hard");

            var header = Instantiate(Manager.Get<ContentManager>().popupHeader, ribbon.transform);
            header.transform.localScale = Vector3.one;
        }
    }
}
