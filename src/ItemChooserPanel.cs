/*
 * Sets up the item choice panel for one furniture slot. It wires cancel, OK and one button per
 * variant to the given callbacks, hides buttons beyond the slot's variant count, and sends freshly
 * spawned copies of every variant to ItemsRender for preview. Clicking a variant records it as
 * currentItem, highlights its button and notifies onChoose; OK passes the current choice on.
 */
using Common.Managers;
using GameUI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityToolbag;

public class ItemChooserPanel : MonoBehaviour
{
    private int currentItem = -1;
    public Button cancelButton;
    public Button okButton;
    public List<Button> itemsToChoose;
    private bool wasItemChoosen = false;
  
    public TextMeshProUGUI furnitureName;
    public TextMeshProUGUI costText;
    public Image removeItems;
    public void Init(System.Action onCancel, System.Action<int> onOk, System.Action<FurnitureList, int> onChoose, FurnitureList furniture, int itemCost, string itemName)
    {
        wasItemChoosen = false;
        cancelButton.AddClickListener(() => { onCancel(); }, true);
        // currentItem is read at click time, so OK sees the value set below and any later choice.
        okButton.AddClickListener(() => { onOk(currentItem); }, true);
      
        CreateItems(onChoose, furniture);

        SetName(itemCost, itemName);

        // Remove slots start with nothing selected (-1); other slots start with the first variant.
        currentItem = furniture.furnitureCategory == FurnitureCategory.Remove ? -1 : 0;
        if(removeItems != null)
        {
            removeItems.gameObject.SetActive(furniture.furnitureCategory == FurnitureCategory.Remove);
        }
    }

    private void RemoveItem()
    {

    }

    private void SetName(int itemCost, string itemName)
    {
        furnitureName.text = itemName;
        costText.text = $"{itemCost.ToString()} <sprite=\"coinIcon\" index=0>";
    }

    private void CreateItems(System.Action<FurnitureList, int> onChoose, FurnitureList furniture)
    {
        int furnitureIndex = 0;
        foreach (Button button in itemsToChoose)
        {
            // A per-iteration copy, so each listener keeps its own index instead of the loop
            // counter's final value.
            int itemIndex = furnitureIndex;
            button.AddClickListener(() => { wasItemChoosen = true; onChoose(furniture, itemIndex); currentItem = itemIndex; SetColor(itemIndex); }, true);
            // Example: three buttons and two variants leave the third button hidden.
            bool enabled = furnitureIndex < furniture.GetFurnitureCount();
            button.gameObject.SetActive(enabled);
            furnitureIndex++;
        }

        var list = furniture.GetSpawnedPossibleItems();
        for (int i = 0; i < list.Count; i++)
        {
            // Each preview copy is passed to ItemsRender together with its list index.
            MonoBehaviourSingleton<ItemsRender>.get.PlaceObjectFront(list[i], i);
        }
    }

   

    public void SetColor(int choosen)
    {
        for (int i = 0; i < itemsToChoose.Count; ++i)
        {
            // Only the chosen index gets the selected color; passing -1 deselects every button.
            itemsToChoose[i].image.color = i == choosen ? Manager.Get<ColorManager>()._name2Color["panelSelectedColor"] : Manager.Get<ColorManager>()._name2Color["panelDeselectedColor"];
        }
    }
}
