/*
 * Two asset types created from the editor menu. ResourcesList keeps Resources folder paths and
 * loads one by index on demand, while ScriptableList holds references to other ScriptableObjects.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ResourcesList", menuName = "Util/ResourcesListS", order = 3)]
public class ResourcesList : ScriptableObject {

    public List<string> resources;
    
    /// <summary>
    /// Out-of-range indices return null instead of throwing, and a path that does not resolve also
    /// yields null from Resources.Load.
    /// </summary>
    public Object LoadAt(int index) {
        if (index < 0 || index >= resources.Count) {
            return null;
        }
        return Resources.Load(resources[index]);
    }
}

[CreateAssetMenu(fileName = "ScriptableList", menuName = "Util/ListS", order = 2)]
public class ScriptableList : ScriptableObject {

    public List<ScriptableObject> objects;
}
