using UnityEngine;

/// <summary>
/// Child of ArFloor, represents a floor containing just the starting room and the tutorial.
/// </summary>
public class ArTutorialFloor : ArFloor
{
}
