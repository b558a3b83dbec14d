/*
 * Looks up particle prefabs by GameObject name. Init must run before any lookup, and if two
 * prefabs share a name the later one in possibleParticles wins.
 */
using Common.Managers;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : Manager {

    public Dictionary<string, GameObject> nameToParticle;
    public List<GameObject> possibleParticles;

    public override void Init()
    {
        nameToParticle = new Dictionary<string, GameObject>();
        possibleParticles.ForEach((item) => nameToParticle[item.name] = item);
    }

    /// <summary>
    /// Returns the prefab's own transform, not a copy's. An unknown name gives null.
    /// </summary>
    public Transform GetTransform(string name)
    {
        if (nameToParticle.ContainsKey(name))
            return nameToParticle[name].transform;

        return null;
    }

    /// <summary>
    /// Each call creates a new copy of the prefab. An unknown name gives null.
    /// </summary>
    public GameObject GetParticles(string name)
    {
        if (nameToParticle.ContainsKey(name))
            return Instantiate(nameToParticle[name]);

        return null;
    }
}
