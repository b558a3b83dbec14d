/*
 * Fills a small popup: sets the header and button text, attaches the click action to the main
 * button and moves the supplied content under contentParent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupWindowSmall : MonoBehaviour
{
    
    public MultipleText headerText;
    public MultipleText buttonText;
    public Button mainButton;
    
    
    public GameObject contentParent;

    public void Init(string headerText,string buttonText,GameObject content, Action action)
    {

        this.headerText.text = headerText;
        this.buttonText.text = buttonText;
        mainButton.AddClickListener(action);

        content.transform.SetParent(contentParent.transform);
        
    }
    
    
}
