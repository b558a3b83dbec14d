/*
 * Holds a furniture slot's variant prefabs, a fallback prefab and the bump trigger name; GetItem
 * returns the fallback for any out-of-range index, including -1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "List", menuName = "Util/List", order = 1)]
public class GameobjectList: ScriptableObject 
{
    public GameObject defaultItem;
    public List<GameObject> gameobjects;
    public string animationTriggerName = "Bump";

    public GameObject GetItem(int index)
    {
        if (index < 0 || index >= gameobjects.Count)
        {
            return defaultItem;
        }
        return gameobjects[index];
    }

}
