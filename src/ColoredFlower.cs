/*
 * Flower slot content whose graphics come from a sandwich graphic version. Each child of that
 * object is one layer picture, and lowering the layer reveals pictures from the last child down,
 * detaching and playing any effect each one holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColoredFlower : ColoredSandwich
{
    public override void LateChangeGraphicVersion(int idx = -1)
    {
        // An idx of -1 falls back to the graphicSet field; every layer child starts hidden.
        var g = Common.Managers.Manager.Get<GraphicVersionManager>().GetSandwichVersion(idx == -1 ? graphicSet : idx);
        g.transform.SetParent(iconObject.transform);
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = Vector3.one;

        layerObjects = new GameObject[g.transform.childCount];
        for (int i = 0; i < layerObjects.Length; i++)
        {
            layerObjects[i] = g.transform.GetChild(i).gameObject;
            layerObjects[i].SetActive(false);
        }
    }

    public override void OnSetupByContentInfo(Slot slot, SlotContent info)
    {
        color = info["color"].ItemColor;
        layer = info["layer"].Int;
        graphicSet = info["sprite"].Int;
        // The graphics must be built before OnChangeLayer, which reads layerObjects.
        LateChangeGraphicVersion();
        OnChangeLayer(layer);
        ISlotContent.Repaint(this, _color);
    }

    public override void OnChangeLayer(int layer)
    {
        sound.Play("LayerDown");
        animator.Play("LayerDown");

        // Activates indices from the last down to layer - 1: with three children, layer 2 shows
        // indices 2 and 1, and layer 1 shows all three. Children that are already active are
        // skipped, so their effects do not replay.
        for (int i = layerObjects.Length - 1; i >= layer - 1; i--)
        {
            if (layerObjects[i].IsActive()) continue;

            var effect = layerObjects[i].GetComponentInChildren<IEffect>(true);
            if (effect)
            {
                effect.gameObject.SetActive(true);
                effect.transform.SetParent(null);
                effect.Play();
            }

            layerObjects[i].SetActive(true);
        }
    }

    public override IEnumerator Destroying()
    {
        yield break;
    }

    public override int GetLayerCount()
    {
        return 3;
    }
}
