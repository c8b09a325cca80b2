/*
 * Turns into a lightning hazard. Start instantiates hazardPrefab at this position, copies the
 * timing fields onto it, then destroys this spawner after the frame ends. It skips all of this
 * while parented under an ArDoodadGroup.
 */
using UnityEngine;
using System.Collections;

public class ArLightningPanelSpawner : MonoBehaviour {
	
	public float initializeDelay;
	public LightningHazard hazardPrefab;
	public float timeOff = 3;
	public float timeReady = 1;
	public float onTime = 2;
	
	private void Start(){
		if(transform.parent != null && transform.parent.GetComponent<ArDoodadGroup>() != null) {
			return;
		}
		Transform myTrans = GetComponent<Transform>();
		LightningHazard hazard = Instantiate(hazardPrefab, myTrans.position, hazardPrefab.transform.rotation) as LightningHazard;
		hazard.timeOff = timeOff; hazard.timeReady = timeReady; hazard.onTime = onTime; 
		hazard.initializeDelay = initializeDelay;
		StartCoroutine(Suicide());
	}
	
	private IEnumerator Suicide() {
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}
}
