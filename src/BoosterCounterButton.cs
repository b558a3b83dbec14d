/*
 * Shows a booster's icon and the player's stock of it from BoosterManager, and hooks a click
 * action onto the Button on the same object. Init must run first, because UpdateText reads the
 * booster name it stores. The count changes only when UpdateText is called again.
 */
using System;
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster button in the minigame, showing the player's stock; the foreground dims it.
/// </summary>
public class BoosterCounterButton : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI count;
    public GameObject forground;
    public bool clicked;

    private string boosterName;

    public void Init(string boosterName, Sprite sprite, Action onClick)
    {
        this.boosterName = boosterName;
        icon.sprite = sprite;
        GetComponent<Button>().AddClickListener(onClick, true);
        UpdateText();
        EnableForground(false);
    }

    public void UpdateText()
    {
        count.SetText(Manager.Get<BoosterManager>().GetBoosterCount(boosterName).ToString());
    }

    public void EnableForground(bool enable)
    {
        forground.SetActive(enable);
    }
}
