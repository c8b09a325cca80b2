using System;
using UnityEngine;

// this class engages all of the functionality that we've seen prior.
public class CreateChildSphere : MonoBehaviour {
	
	/// <summary>
	/// A static constructor runs once, before the type is first used, so these registrations happen
	/// once rather than per instance.
	/// </summary>
	static CreateChildSphere()
    {
        // Just a bunch of stuff to see if we can engage all functionality (string,
        // eventdelegates, reflection, etc...)
        DelegateSupport.RegisterFunctionType<CreateChildSphere, string>();

        DelegateSupport.RegisterFunctionType<CreateChildSphere, bool>();

        // Type test
        DelegateSupport.RegisterFunctionType<CreateChildSphere, Transform>();
    }
	
    public Transform prefab;
		
	void Start () {
		// About 40% of fresh starts spawn one child exactly 3 units away in a random direction;
		// loading spawns none here.
		if ( LevelSerializer.IsDeserializing == false && UnityEngine.Random.value < .4 ) {
            
			Transform t = Instantiate(prefab, transform.position + UnityEngine.Random.onUnitSphere*3, Quaternion.identity) as Transform;
            // Parenting makes the child move with this object.
            t.parent = transform;
		}
	}
}
