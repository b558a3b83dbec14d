/*
 * Shows one chosen variant of a furniture slot and records that choice for undo. Variants come
 * from the shared GameobjectList. Each one is built once, lazily, under its own animated parent
 * that is a child of this object, then cached by index in createdObjects, with the parent's
 * Animator in animators. Init, SetItem and Clear all go through CreateOrActivateItem, which hides
 * the other cached instances, shows or builds the requested one and updates activeIndex.
 * CreateMemento captures activeIndex and the outline state, and the memento's Restore calls
 * SetMemento, which replays them through SetItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityToolbag;

[System.Serializable]
public class FurnitureList : MonoBehaviour, MementoOriginator
{
    public FurnitureCategory furnitureCategory;
    public Vector3 categoryButtonOffset;
    public GameobjectList list;
    /// <summary>
    /// -1 means no variant is chosen; GameobjectList.GetItem maps it to the default item.
    /// </summary>
    public int activeIndex = -1;
    public GameObject outline;
    public string onBuyParticleName = "SimpleBuyParticle";

    [Reorderable]
    public List<string> requirements;
    public string dialogKey;

    /// <summary>
    /// Keyed by variant index, including -1 for the default item. Values are the instances, not
    /// their animated parents, which ClearEditor reaches through transform.parent.
    /// </summary>
    private Dictionary<int, GameObject> createdObjects = new Dictionary<int, GameObject>();
    private Dictionary<int, Animator> animators = new Dictionary<int, Animator>();
    private FurnitureExtension[] furnitureExtensions;

    public class FurnitureMemento : Memento
    {
        public int activeIndex;
        public FurnitureList origin;
        public bool outlineEnabled;

        public FurnitureMemento(FurnitureList origin, int activeIndex, bool outlineEnabled)
        {
            this.origin = origin;
            this.activeIndex = activeIndex;
            this.outlineEnabled = outlineEnabled;
        }

        public override void Restore()
        {
            origin.SetMemento(this);
        }
    }

    public int GetFurnitureCount()
    {
       
        return list.gameobjects.Count;
    }

    public void Init(int index = -1)
    {
        CreateOrActivateItem(index, false);
        activeIndex = index;
        EnableOutline(false);
        InitCategory(index);
    }

    public void InitExtensions()
    {
        FurnitureExtension[] extensions = this.GetComponents<FurnitureExtension>();
        foreach(FurnitureExtension extension in extensions)
        {
            extension.Apply(true);
        }
    }
    public void InitCategory(int index)
    {
        if (furnitureCategory == FurnitureCategory.Remove)
        {
            // Remove slots keep their colliders only while nothing is placed: index -1 enables
            // them, and any placed index of 0 or above disables them.
            EnableCollider(index < 0);
        }
    }

    private void EnableCollider(bool enabled)
    {
        Collider[] allColiders = GetComponentsInChildren<Collider>();
        foreach(Collider collider in allColiders)
        {
            collider.enabled = enabled;
        }
    }

    public List<GameObject> GetSpawnedPossibleItems()
    {
        List<GameObject> retVal = new List<GameObject>();

        foreach (GameObject item in list.gameobjects)
        {
            retVal.Add(Instantiate(item));
        }

        return retVal;
    }

    public void SetItem(int index, bool animate)
    {
        // Every cached instance is hidden before the range check, so an index past the list leaves
        // the slot empty.
        DeactivateAll();
        InitCategory(index);
        // activeIndex takes the index here too, so a memento keeps everything hidden.
        if (index >= GetFurnitureCount())
        {
            activeIndex = index;
            return;
        }
        CreateOrActivateItem(index, animate);
        EnableOutline(false);
    }

    public Collider GetCollider()
    {
        // Needs at least one created instance, since First throws on an empty dictionary. It
        // returns the first entry in dictionary order, which is not necessarily the active one.
        return createdObjects.First().Value.GetComponent<Collider>();
    }

    public void CreateColliderOnObject()
    {
        createdObjects.First().Value.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// Destroys the instances with their animated parents and forgets them.
    /// </summary>
    public void ClearEditor()
    {
        activeIndex = -1;
        foreach (KeyValuePair<int, GameObject> item in createdObjects)
        {
            // Destroys the animated parent built by CreateItem, which takes its child instance
            // with it.
            DestroyImmediate(item.Value.transform.parent.gameObject);

        }
        createdObjects.Clear();
        animators.Clear();
    }

    public void EnableOutline(bool enabled)
    {
        if (outline == null)
        {
            return;
        }

        outline.gameObject.SetActive(enabled);
    }

    public Vector3 GetButtonPosition()
    {
        return transform.position + categoryButtonOffset;
    }

    public void Clear()
    {
        activeIndex = -1;
        // deactivate forces every instance hidden, then the index -1 (default) item is shown or
        // built.
        CreateOrActivateItem(-1, false, true);
    }

    private void DeactivateAll()
    {
        foreach (KeyValuePair<int, GameObject> item in createdObjects)
        {
            item.Value.SetActive(false);
            
        }
    }

    private void DeactivateItem(int index)
    {
        if (!createdObjects.ContainsKey(index))
        {
            return;
        }

        createdObjects[index].SetActive(false);
    }

    private GameObject CreateAnimatedParent()
    {

        var parentObject = Resources.Load<GameObject>("Animations/AnimatedParent");

        return Instantiate(parentObject);
    }

    private void CreateOrActivateItem(int index, bool animate, bool deactivate = false)
    {
        // When the index is unchanged and not forced, the current instance stays visible instead
        // of being hidden and shown again.
        if (index != activeIndex || deactivate)
        {
            DeactivateAll();
        }
        if (!createdObjects.ContainsKey(index))
        {
            // A Remove slot with a placed index, or an index with no prefab, creates nothing, so
            // no animator is stored and no bump plays.
            CreateItem(index);
            
        } else
        {
            createdObjects[index].SetActive(true);
        }
        
        if (animate && animators.ContainsKey(index))
        {
            MakeBump(index);
        }
        activeIndex = index;
    }

    private void MakeBump(int index)
    {
        // An empty trigger name on the list turns bumps off.
        if (!string.IsNullOrEmpty(list.animationTriggerName))
        {
            animators[index].SetTrigger(list.animationTriggerName);
        }
    }

    private void CreateItem(int index)
    {
        // Remove slots only ever show the default item at index -1; a chosen index means the thing
        // was removed.
        if(furnitureCategory == FurnitureCategory.Remove && index >= 0)
        {
            return;
        }
        GameObject prefab = list.GetItem(index);
        if (prefab == null)
        {
            return;
        }

        GameObject createdObject = Instantiate(prefab);
        var parent = CreateAnimatedParent();
        parent.name = createdObject.name + "_parent";
        parent.transform.SetParent(gameObject.transform);
        // Resets local position, rotation and scale on both parent and child, so the variant sits
        // exactly at this slot's transform.
        ClearObjectTransform(parent);
        createdObject.transform.SetParent(parent.transform);
        ClearObjectTransform(createdObject);
        
        createdObjects[index] = createdObject;
       
        // The Animator comes from the AnimatedParent prefab, so bump animations move the parent
        // rather than the variant itself.
        animators[index] = parent.GetComponent<Animator>();
    }

    private void ClearObjectTransform(GameObject item)
    {
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.transform.localRotation = Quaternion.identity;
    }

    public void SetMemento(Memento memento)
    {
        FurnitureMemento furnitureMemento = memento as FurnitureMemento;
        // Replays through SetItem without animation, so an undo does not bump; the outline is then
        // set after SetItem has turned it off.
        SetItem(furnitureMemento.activeIndex, false);
        EnableOutline(furnitureMemento.outlineEnabled);
    }

    public Memento CreateMemento()
    {
        return new FurnitureMemento(this, activeIndex, outline.IsActive());
    }
}
