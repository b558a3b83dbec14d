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
        var value = GetComponentInChildren<MeshRenderer>();
        if (value)
        {
            foreach (var item in targets)
            {
                var itemValue = item.GetComponentInChildren<MeshRenderer>();
                if (itemValue)
                {
                    if (!oldMaterials.ContainsKey(item))
                        oldMaterials[item] = itemValue.material;
                    itemValue.material = value.material;
                }
            }
        }
    }

    protected override void Disable()
    {
        foreach (var item in targets)
        {
            var itemValue = item.GetComponentInChildren<MeshRenderer>();
            if (itemValue && oldMaterials.ContainsKey(item))
            {
                itemValue.material = oldMaterials[item];
            }
        }
        oldMaterials.Clear();
    }
}
