/*
 * In Start, spawns count objects picked at random from objs. Each lands near this spawner with
 * normally distributed x/z offsets scaled by the variance fields, and is optionally turned 180
 * degrees. Each is registered once in the current room's contents. The spawner then destroys
 * itself.
 */
using UnityEngine;

public class ArDoodadSpawner : MonoBehaviour {
	
	public enum FacingDirection {NORMAL, FLIPPED,RANDOM};
	
	public ArPosition[] objs;
	public int count = 1;
	public FacingDirection spawnDirection = FacingDirection.RANDOM;
	public float varianceX;
	public float varianceZ;
	
	virtual public void Start() {
		Transform trans = transform;
		for(int i = 0; i < count; i++) {
			// Random.value can be 1, which would give index Length, so the result is clamped to
			// the last element.
			ArPosition o = objs[Mathf.Min((int)(objs.Length * Random.value), objs.Length - 1)];
			Vector3 spawnPos = trans.position + new Vector3(varianceX * ArMath.NormalDistribution(), 0, varianceZ * ArMath.NormalDistribution());
			FacingDirection spawn = spawnDirection;
			if(spawn == FacingDirection.RANDOM) {
				float value = Random.value;
				// RANDOM resolves each spawn on its own, to FLIPPED for values above 0.5 and
				// NORMAL otherwise.
				if(value > .5) {
					spawn = FacingDirection.FLIPPED;
				} else { 
					spawn = FacingDirection.NORMAL;
				}
			}
			
			ArPosition newDoodad = Instantiate(o,spawnPos,trans.rotation) as ArPosition;
			if(spawn == FacingDirection.FLIPPED) {
				newDoodad.transform.Rotate(Vector3.up,180,Space.World);
			}
				if(!ArManagerReferences.floorManager.currRoom.gameRoom.contents.Contains(newDoodad))
					ArManagerReferences.floorManager.currRoom.gameRoom.contents.Add(newDoodad);
		}
		
		// self destruct in a creative way.
		Object.Destroy(gameObject);
	}
	
}
