/*
 * Holds two bomb chips and the mix they produce. The nested comparer keys each mix on the pair of
 * the two chips' names.
 */
using UnityEngine;
using System.Collections;
using Yurowm.GameCore;
using System.Collections.Generic;

[System.Serializable]
public class BombMix
{
    public IChip firstBomb, secondBomb;
    public IChipMix mix;

    public Pair<string> pair {
        get {
            return new Pair<string>(firstBomb.name, secondBomb.name);
        }
    }

    public Pair<IChip> refPair {
        get {
            return new Pair<IChip>(firstBomb, secondBomb);
        }
    }

    public class Comparer: IEqualityComparer<BombMix>
    {
        /// <summary>
        /// Both Equals and GetHashCode go through the name pair, so the results depend on how Pair
        /// defines == and its hash.
        /// </summary>
        public bool Equals(BombMix x, BombMix y)
        {
            return x.pair == y.pair;
        }

        public int GetHashCode(BombMix obj)
        {
            return obj.pair.GetHashCode();
        }
    }
}
