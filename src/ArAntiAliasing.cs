/*
 * Component whose only state is a public integer level, with no behaviour of its own.
 */
using UnityEngine;

public class ArAntiAliasing : MonoBehaviour
{
    public int level;
}
