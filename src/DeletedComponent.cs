/*
 * Empty component with no behavior; only its presence matters.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Deleted Component")]
public class DeletedComponent : MonoBehaviour {
}
