/*
 * Turns into a laser hazard. Start instantiates LaserPrefab, copies the path arrays and radius
 * onto it, then destroys this spawner after the frame ends.
 */
using UnityEngine;
using System.Collections;

public class ArLaserSpawner : MonoBehaviour {
	
	
	public Vector3[] centerPosition;
	public Vector3[] rotations;
	public float[] timeStep;
	public float radius;
	
	public ArLaserHazard LaserPrefab;
	
	private void Start(){
		Transform myTrans = GetComponent<Transform>();
		
		// Does nothing while it sits under an ArDoodadGroup. Copies that the group instantiates
		// have no parent, so they go on to spawn.
		if(myTrans.parent != null && myTrans.parent.GetComponent<ArDoodadGroup>() != null) {
			return;
		}
		
		Transform prefTrans = LaserPrefab.GetComponent<Transform>();
		ArLaserHazard newLazer = Instantiate(LaserPrefab, prefTrans.position, LaserPrefab.transform.rotation) as ArLaserHazard;
		newLazer.centerPosition = centerPosition;
		newLazer.rotations = rotations;
		newLazer.timeStep = timeStep;
		newLazer.radius = radius;
		// Takes x and z from the spawner and height from the prefab.
		newLazer.basePosition = new Vector3(myTrans.position.x,prefTrans.position.y,myTrans.position.z);
		StartCoroutine(Suicide());
	}
	
	private IEnumerator Suicide() {
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}
}
