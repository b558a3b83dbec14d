/*
 * Describes one level in the scene and decides which furniture slots the player may buy next.
 * Slots are looked up by GameObject name, which is also the category key in the level's bought and
 * placed records. A slot is buyable when it is not yet bought and every one of its requirements
 * is. Outlines and buy buttons go to the first buyable slots in list order, capped by
 * outlinesNumber and buttonsNumber. Showing the interior starts a coroutine that restores each
 * slot's placed variant and then applies its extensions.
 */
using BezierSolution;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelRepresentation : MonoBehaviour
{

    public string id;
    public GameObject main;
    public BezierSpline bezierPath;
    public GameObject anchor;
    public GameObject cameraPosition;
    public GameObject interior;
    public GameObject exterior;
    public List<FurnitureList> furnitureList;

    private Dictionary<string, FurnitureList> nameToFurniture;

    [Range(0f, 5f)]
    public float fovMulti = 1f;

    public float finalAnimationFov;
    public GameObject finalAnimationAnchorStart;
    public GameObject finalAnimationAnchorStop;
    public GameObject lockIcon;
    public GameObject lockBlende;
    public LevelData levelData;
    public string startLevelDialog;
    public string finishLevelDialog;
    public int buttonsNumber = 3;
    public int outlinesNumber = 5;

    private void Awake()
    {
        // Built in Awake, so lookups work only after this object wakes; null entries are skipped
        // and a duplicate name keeps the last slot.
        nameToFurniture = new Dictionary<string, FurnitureList>();
        if (furnitureList.Count == 0)
        {
            return;
        }
        foreach (FurnitureList furniture in furnitureList)
        {
            if (furniture == null)
            {
                continue;
            }

            nameToFurniture[furniture.name] = furniture;
        }
    }

    public GameObject GetAnchor()
    {
       return anchor == null ? main : anchor;
    }

  
    public GameObject GetCameraPosition()
    {
       return cameraPosition == null ? main : cameraPosition;
    }

    public bool CanBeClicked(string itemName)
    {
        // Example: with outlinesNumber 5, only the first five buyable slots in list order are
        // clickable, matching the outlined ones.
        int clickableItems = 0;
        var allAvailaleItems = new HashSet<string>();
        foreach(var item in furnitureList)
        {
            if (CanBuyCategory(item.name))
            {
                allAvailaleItems.Add(item.name);
                clickableItems++;
            }

            if(clickableItems >= outlinesNumber)
            {
                break;
            }

        }
        return allAvailaleItems.Contains(itemName);
    }

    public void DisableOutlines()
    {
        foreach(var item in furnitureList)
        {
            item.EnableOutline(false);
        }
    }

    /// <summary>
    /// Every slot is cleared first, so slots after the cutoff lose a previous outline.
    /// </summary>
    public void EnableOutlines()
    {
        DisableOutlines();
        int enabledItems = 0;
        foreach (var item in furnitureList)
        {
            item.EnableOutline(false);
            if (CanBuyCategory(item.name))
            {
                item.EnableOutline(true);
                enabledItems++;
            }

          
            if (enabledItems >= outlinesNumber)
            {
                break;
            }
        }
    }

    public List<FurnitureList> GetCategoriesToBuy()
    {
        List<FurnitureList> furnitureLists = new List<FurnitureList>();
        foreach (var item in furnitureList)
        {
            if (CanBuyCategory(item.name))
            {
                furnitureLists.Add(item);
            }

            // Stops once buttonsNumber slots are collected.
            if(furnitureLists.Count >= buttonsNumber)
            {
                break;
            }
        }

        return furnitureLists;
    }

    public bool CanChangeCategory(string category)
    {
        // A category counts as changeable once it has been bought.
        return levelData.data.boughtItems.Contains(category);
    }

    public string GetDialogForCategory(string category)
    {
        if(nameToFurniture.ContainsKey(category))
        {
            return nameToFurniture[category].dialogKey;
        }

        return string.Empty;
    }

    public bool CanBuyCategory(string category)
    {
        if(CanChangeCategory(category))
        {
            return false;
        }

       
        // Throws when the category names no slot; an empty requirements list makes any unbought
        // slot buyable.
        foreach(var neededCategory in nameToFurniture[category].requirements)
        {
          if(!CanChangeCategory(neededCategory))
            {
                return false;
            }
        }

        return true;
    }
    public void EnableInterior(bool enabled)
    {
        if(interior != null)
        {
            interior.SetActive(enabled);
        }

        if (enabled)
        {
            // Slots are restored after the interior is shown; passing false restores nothing.
            StartCoroutine(EnableInteriorEnumerator());
        }
        
    }

    public void EnableExterior(bool enabled)
    {
       
        if (exterior != null)
        {
            exterior.SetActive(enabled);
        }
    }

    private void EnableBasicFurniture() {
        foreach (FurnitureList furniture in furnitureList)
        {
            furniture.Init(levelData.data.GetPlacedObject(furniture.name));
            
        }
        foreach (FurnitureList furniture in furnitureList)
        {
            furniture.InitExtensions();

        }
    }

    IEnumerator EnableInteriorEnumerator()
    {
        foreach (FurnitureList furniture in furnitureList)
        {
            // Each slot gets its placed index, or -1 for the default, one slot per frame;
            // extensions run only after every slot is set, in a second pass.
            furniture.Init(levelData.data.GetPlacedObject(furniture.name));
            yield return new WaitForEndOfFrame();
        }
        foreach (FurnitureList furniture in furnitureList)
        {
            furniture.InitExtensions();
            yield return new WaitForEndOfFrame();

        }
    }
}
