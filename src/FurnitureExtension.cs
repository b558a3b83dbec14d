/*
 * Base for furniture behaviours. Enabled instances are listed in the shared activeExtensions, and
 * disabling runs the Disable hook before the instance is removed from that list.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class FurnitureExtension : MonoBehaviour {

    public static List<FurnitureExtension> activeExtensions = new List<FurnitureExtension>();

    private void OnEnable() {
        activeExtensions.Add(this);
    }
        
    private void OnDisable() {
        Disable();
        activeExtensions.Remove(this);
    }

    protected virtual void Disable() {
            
    }

    public abstract void Apply(bool loading);
}
