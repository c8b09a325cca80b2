/*
 * Holds spawn settings for a populated object and compares instances at random, weighted by their
 * rarity values, so sorting yields a shuffled order.
 */
using System;
using UnityEngine;

public class ArPopulatable : MonoBehaviour, IComparable<ArPopulatable>
{

    public enum Rarity
    {
        RARE = 2,
        UNCOMMON = 5,
        COMMON = 10,
        SUPERCOMMON = 25
    }
    public enum RangeValue
    {
        NONE = 0,
        CLOSE = 1,
        MID = 2,
        FAR = 3
    }

    public int difficultyValue;
    public RangeValue rangeValue;
    public int minSpawnNumber;
    public int maxSpawnNumber;
    public Rarity rarity = Rarity.COMMON;

    public float GetRarityValue()
    {
        return (int)rarity;
    }

    public int CompareTo(ArPopulatable other)
    {
        if (other == null) return 1;
        if (ReferenceEquals(other, this)) return 0;
        // This returns 1 with a chance of other / (this + other). A COMMON (10) sorts after a RARE
        // (2) only 2 times in 12, so larger values tend to come first.
        return ((UnityEngine.Random.value * (((int)rarity) + ((int)other.rarity))) > ((int)rarity)) ? 1 : -1;
    }
}
