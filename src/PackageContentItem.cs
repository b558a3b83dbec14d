/*
 * One entry of a purchase package. Init picks the icon by content key and shows the count,
 * remembering it so ResetItem can restore it. Keys "HC" and "SC" select the hard and soft currency
 * sprites; any other key is treated as a booster name.
 */
using Common.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PackageContentItem : MonoBehaviour {

    public Image image;
    public TextMeshProUGUI count;
    public Image backgroundImage;

    private int value;

    public void Init(string content, int count) {
        value = count;
        // Replaces any assigned background with the Image on this object, which the alpha setters
        // then change.
        backgroundImage = GetComponent<Image>();
        if (content.Equals("HC")) {
            SetHCContent(count);
        } else if (content.Equals("SC")) {
            SetSCContent(count);
        } else {
            SetBoosterContent(content, count);
        }
    }

    public void ResetItem()
    {
        // Restores full opacity and the count from Init, undoing SetBackgroundAlpha or other text
        // changes.
        backgroundImage.color = backgroundImage.color.WithAlpha(1);
        count.SetText(value.ToString());
    }

    public void SetBackgroundAlpha(float alpha)
    {
        backgroundImage.color = backgroundImage.color.WithAlpha(alpha);
    }

    private void SetBoosterContent(string boosterName, int count) {
        SetContent(Manager.Get<BoosterManager>().GetBoosterIcon(boosterName), count.ToString());
    }

    private void SetHCContent(int count) {
        SetContent(Manager.Get<CurrencyManager>().hardSprite, count.ToString());
    }

    private void SetSCContent(int count) {
        SetContent(Manager.Get<CurrencyManager>().softSprite, count.ToString());
    }

    private void SetContent(Sprite sprite, string text) {
        image.sprite = sprite;
        count.SetText(text);
    }
}
