using UnityEngine;

// used to see when serialization is finished loading.
public class IsDeserializing : MonoBehaviour {
	
	void Awake () {
		// Logs the flag in Awake and again in Start, so the two moments can be compared.
		Debug.Log(GetComponent<UniqueIdentifier>().IsDeserializing);
	}
	
	void Start() {
		Debug.Log("Start " + GetComponent<UniqueIdentifier>().IsDeserializing);
	}
	
	void Update () {
	}
}
