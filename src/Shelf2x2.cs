/*
 * Multi-slot block that cannot hold a chip and loses layers when chips in straight-neighbouring
 * slots are destroyed by matching. Setup restores the layer, sprite set and random flag, builds
 * the layer graphics under the spawner, shows one graphic child per lost layer, and collects the
 * neighbouring hitter slots. A project-wide destroy listener, added in Initialize and removed in
 * OnKill, turns each qualifying match beside the shelf into a hit on its own slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Yurowm.GameCore;

public class Shelf2x2 : IBigBlock, INeedToBeSetup, ILayered, IDestroyable, IRandom, IGraphicVersion {
    
    public GameObject spawner;
    /// <summary>
    /// Children of the chosen graphic, hidden when built and switched on from the front as layers
    /// are lost; shuffled when random is set.
    /// </summary>
    private GameObject[] layerObjects;
    
    public int destroyReward => 4;
    public int destroyLayerReward => 1;
    
    public int layer { get; set; }
    
    public bool random { get; set; }

    private List<Slot> hitterSlots; 

    public override void Initialize() {
        base.Initialize();
        Project.onSlotContentPrepareToDestroy.AddListener(OnContentDestroyed);
    }

    public override void OnKill() {
        Project.onSlotContentPrepareToDestroy.RemoveListener(OnContentDestroyed);
    }

    public virtual int GetLayerCount() {
        return 4;
    } 

    public void OnChangeLayer(int layer) {
        sound.Play("LayerDown");
        animator.Play("LayerDown");
        // Activates the first Length - layer children that are not yet active. With four children,
        // layer 3 turns on index 0 only and layer 0 turns on all four; each newly shown child also
        // replays the first IEffect found, even an inactive one.
        for (int i = 0; i < layerObjects.Length - layer; i++) 
            if (!layerObjects[i].IsActive()) {
                layerObjects[i].SetActive(true);
                
                var effect = GetComponentInChildren<IEffect>(true);
                if (effect) {
                    effect.gameObject.SetActive(true);
                    effect.Play();
                }
            }
    }

    /// <summary>
    /// An idx of -1 falls back to graphicSet. This must run before OnChangeLayer, which reads
    /// layerObjects.
    /// </summary>
    public void LateChangeGraphicVersion(int idx = -1) {
        GameObject graphic = Common.Managers.Manager.Get<GraphicVersionManager>()
            .GetShelfVersion(idx == -1 ? graphicSet : idx);
        
        graphic.transform.SetParent(spawner.transform);
        graphic.transform.localPosition = Vector3.zero;
        graphic.transform.localScale = Vector3.one;
        
        layerObjects = new GameObject[graphic.transform.childCount];
        
        for (int i = 0; i < layerObjects.Length; i++) {
            layerObjects[i] = graphic.transform.GetChild(i).gameObject;
            layerObjects[i].SetActive(false);
        }
        
        // Swaps each position with a random index anywhere in the array, so the layers are
        // revealed in random order.
        if (random)
            for (int i = 0; i < layerObjects.Length; i++) {
                GameObject temp = layerObjects[i];
                int n = UnityEngine.Random.Range(0, layerObjects.Length);
                layerObjects[i] = layerObjects[n];
                layerObjects[n] = temp;
            }
    }
    public override bool CanItContainChip() {
        return false;
    }
    
    public IEnumerator Destroying() {
        // Layer 0 activates every remaining child, so destruction reveals all layers at once.
        OnChangeLayer(0);
        yield break;
    }

    private void OnContentDestroyed(ISlotContent content) {
        // Only destructions caused by matching count; other reasons and a missing context are
        // ignored.
        if (content.context == null || content.context.reason != HitReason.Matching)
            return;
        // Relies on OnSetup having filled hitterSlots. Each qualifying chip destroyed next to the
        // shelf hits the shelf's slot once.
        if (content is IChip && hitterSlots.Contains(content.slot))
            slot.HitAndScore();
    }
    
    public override IEnumerator GetAnimationNames() {
        yield return "Hit";
    }

    public override IEnumerator GetSoundNames() {
        yield return "Hit";
    }

    public override void Deserialize(XElement xContent, SlotContent slotContent) {
        slotContent["layer"].Int = int.Parse(xContent.Attribute("layer").Value);
        slotContent["sprite"].Int = int.Parse(xContent.Attribute("sprite").Value);
        slotContent["random"].Bool = bool.Parse(xContent.Attribute("random").Value);
    }

    public override void Serialize(XElement xContent) {
        xContent.Add(new XAttribute("layer", layer));
        xContent.Add(new XAttribute("sprite", graphicSet));
        xContent.Add(new XAttribute("random", random));
    }

    public void OnSetupByContentInfo(Slot slot, SlotContent info) {
        layer = info["layer"].Int;
        graphicSet = info["sprite"].Int;
        random = info["random"].Bool;
        
        Debug.Log(name + " " + random);

        LateChangeGraphicVersion();
        
        OnChangeLayer(layer);

        OnSetup(slot);
    }

    public void OnSetup(Slot slot) {
        // Gathers the straight-direction neighbours of every covered slot and drops duplicates. It
        // then removes the shelf's own slots, leaving only the outside slots whose matches can hit
        // it.
        List<Slot> slots = GetSlots();
        hitterSlots = slots
            .SelectMany(s => s.nearSlot)
            .Where(s => s.Key.IsStraight())
            .Select(s => s.Value)
            .Distinct().ToList();
        hitterSlots.RemoveAll(s => slots.Contains(s));
    }
}
