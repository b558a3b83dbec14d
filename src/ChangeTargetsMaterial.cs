using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(FurnitureList))]
public class ChangeTargetsMaterial : FurnitureExtension {   

    public FurnitureList[] targets;

    public Material oldMaterial;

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
                    oldMaterial = itemValue.material;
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
            if (itemValue)
            {
                itemValue.material = oldMaterial;
            }
        }
    }
}
