/*
 * Copies this object's MeshRenderer material onto the renderer of each target furniture and puts
 * the targets' own materials back when disabled. Apply does nothing if this object has no
 * MeshRenderer in its children, and it skips targets that have none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(FurnitureList))]
public class ChangeTargetsMaterial : FurnitureExtension {   

    public FurnitureList[] targets;

    // Each target's own material, kept from the first Apply until Disable puts it back.
    private Dictionary<FurnitureList, Material> oldMaterials = new Dictionary<FurnitureList, Material>();

	public override void Apply(bool loading)
    {
        var ownRenderer = GetComponentInChildren<MeshRenderer>();
        if (ownRenderer)
        {
            foreach (var item in targets)
            {
                var targetRenderer = item.GetComponentInChildren<MeshRenderer>();
                if (targetRenderer)
                {
                    // Only the first material seen is kept, so a later Apply cannot overwrite the
                    // saved original with the copied one.
                    if (!oldMaterials.ContainsKey(item))
                        oldMaterials[item] = targetRenderer.material;
                    targetRenderer.material = ownRenderer.material;
                }
            }
        }
    }

    protected override void Disable()
    {
        foreach (var item in targets)
        {
            var targetRenderer = item.GetComponentInChildren<MeshRenderer>();
            if (targetRenderer && oldMaterials.ContainsKey(item))
            {
                targetRenderer.material = oldMaterials[item];
            }
        }
        // Clearing lets the next Apply record the targets' current materials afresh.
        oldMaterials.Clear();
    }
}
