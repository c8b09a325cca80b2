/*
 * Picks special room values for a floor from one of three tier lists. It sorts the list and takes
 * entries by index, wrapping around when more rooms are requested than the list holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArSpecialList : MonoBehaviour
{
    public List<ArRoomValues> tierOneSpecials;
    public List<ArRoomValues> tierTwoSpecials;
    public List<ArRoomValues> tierThreeSpecials;

    public List<ArRoomValues> GenerateSpecials(int floor, int rooms)
    {
        List<ArRoomValues> list = new List<ArRoomValues>();

        List<ArRoomValues> prefabs;
        // Depths 1 to 15 map to the three tiers. Any other depth, including depth 0, falls back to
        // tier one.
        switch ((floor - 1) / 5)
        {
            case 0:
                prefabs = tierOneSpecials;
                break;
            case 1:
                prefabs = tierTwoSpecials;
                break;
            case 2:
                prefabs = tierThreeSpecials;
                break;
            default:
                prefabs = tierOneSpecials;
                break;
        }

        prefabs.Sort();

        for (int i = 0; i < rooms; i++)
        {
            // The list is sorted again at each wrap, such as i = 0, 3 and 6 for three entries. An
            // empty list makes the modulo throw once any room is requested.
            if((i % prefabs.Count) == 0)
            {
                prefabs.Sort();
            }
            list.Add(prefabs[i % prefabs.Count]);
        }


        return list;
    }

    public void ShuffleRooms(List<ArRoomValues> list)
    {
        ArRoomValues temp;

        for (int i = 0; i < list.Count; i++)
        {
            // Each position is swapped with a random index anywhere in the list, including itself.
            int index = UnityEngine.Random.Range(0, list.Count);
            temp = list[i];
            list[i] = list[index];
            list[index] = temp;
        }
    }
}
