/*
 * Swaps this object's UITexture between the team and contact images on each click; team records
 * which image was set last.
 */
using UnityEngine;

public class ArToggleCredits : MonoBehaviour {

	public Texture teamTexture;
	public Texture contactTexture;

	private UITexture _uiTexture;
	public bool team = true;
	
	// Use this for initialization
	void Start () {
	_uiTexture = this.GetComponent<UITexture> ();
	}

	void OnClick() {
		if (team) {
			_uiTexture.mainTexture = contactTexture;
			team = false;
		}
		else {
			_uiTexture.mainTexture = teamTexture;
			team = true;
		}
	}

}
