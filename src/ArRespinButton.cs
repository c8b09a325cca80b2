/*
 * Clicking raises the RespinPurchased store event, which ArStoreManager handles as a respin
 * purchase.
 */
using UnityEngine;

public class ArRespinButton : MonoBehaviour {
	void OnClick () {
		ArEventManager.Store.RespinPurchased();
	}
}
