using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class ArRoomValues : MonoBehaviour, IComparable<ArRoomValues>
{
	  public bool[] difficulties = new bool[]
	  {
		true,
		true,
		true
	  };
		
	  public float weight = 1f;
		
	  public ArSpecialDistance dist = ArSpecialDistance.FAR;

	  /// <summary>
	  /// Random rather than consistent: this returns -1 (sorts first) with probability weight /
	  /// (weight + other.weight). Weights 3 and 1 give 75%. It returns 0 only for the item itself, and
	  /// repeated calls on the same pair can disagree.
	  /// </summary>
	  public int CompareTo (ArRoomValues other)
	  {
        if (other == null)
        {
            return 1;
        }
        if (ReferenceEquals(other, this))
        {
            return 0;
        }
        if (Random.value * (this.weight + other.weight) > this.weight)
        {
            return 1;
        }
        return -1;
	  }
}
