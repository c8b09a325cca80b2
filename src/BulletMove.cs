/*
 * Makes an attack delivery wiggle sideways: every wiggleTime seconds the side flips, and each
 * frame the delivery is nudged perpendicular to its direction in the XZ plane.
 */
using UnityEngine;

public class BulletMove : MonoBehaviour
{
	private ArAttackDelivery attack;
	
	private float timer;
	
	public float wiggleMagnitude = 5f;
	public float wiggleTime = .1f;
	private float wiggleDirection = -1f;
	
	// Use this for initialization
	void Start () 
	{
		attack = gameObject.GetComponent<ArAttackDelivery>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (attack != null)
		{
			timer += Time.deltaTime;
			
			if (timer > wiggleTime)
			{
				timer = 0;
				wiggleDirection *= -1;
			}
		
			// Swapping x and z and negating one turns the direction 90 degrees around the vertical
			// axis, so the nudge is sideways and grows with the direction's length.
			Vector3 wiggle = new Vector3(-attack.direction.z, 0f, attack.direction.x);
			
			wiggle *= wiggleDirection;
			wiggle *= Time.deltaTime * wiggleMagnitude;
			
			attack.position.Translate(wiggle);
		}
	}
}
