using UnityEngine;
using System.Collections;

// cycles from current color to blue back to current color.
// this script shows that transitioning coroutines are restarted
// on load.
public class ColorMe : MonoBehaviourEx {
	
	public ColorMe() : base()
    {
    }
	
	void Start () {
		// The coroutine is started only on a fresh start, never while loading.
		if ( GetComponent<UniqueIdentifier>().IsDeserializing == false ) {
			StartCoroutine("DoColorMe");
		}
	}

	// interpolates from the color when loaded back to blue and back.
	IEnumerator DoColorMe() {
		// The starting color is read once, so each cycle returns to it.
		Color color = renderer.material.color;
		Color target = Color.blue;
		
		while (true) {
			float t = 0f;
			while ( t < 1 ) {
				renderer.material.color = Color.Lerp(color, target, t);
				// t grows by deltaTime/3, so each half of the cycle takes about three seconds.
				t += Time.deltaTime / 3f;
				yield return null;
			}
			t = 0f;
			while ( t < 1 ) {
				renderer.material.color = Color.Lerp(target, color, t);
				t += Time.deltaTime / 3f;
				yield return null;
			}
		}
	}
}
