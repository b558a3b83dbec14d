/*
 * Shows one buyable item on a button: Init wires the click to the given action, sets the icon and
 * remembers the item list, filling the category and cost labels only when they are assigned.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using TMPro;

public class BuyItemButton : MonoBehaviour {

    public Button button;
    public Image image;
    public FurnitureList itemList;
    public TextMeshProUGUI categoryText;
    public TextMeshProUGUI coins;

    public void Init(System.Action buttonAction, Sprite sprite, FurnitureList itemList, string cost)
    {
        button.AddClickListener(() => 
        {
            buttonAction();
        }, true);
        this.image.sprite = sprite;
        this.itemList = itemList;
        if (categoryText != null)
            this.categoryText.SetText(itemList.name);

        if (coins != null)
            this.coins.SetText(cost);
    }
}
