/*
 * Draws a jagged line between two points or characters with a LineRenderer, going out to the
 * target and back along a second jittered path. The color fades over lastingTime and the points
 * are re-randomized only early in that time, or every frame with constantWiggle. At the end the
 * cycle restarts, the object is destroyed, or it stays invisible, depending on the flags.
 */
using UnityEngine;

public class ArLightningRenderer : MonoBehaviour
{

	public ArCharacter startChar;
	public ArCharacter endChar;
	
	public Vector3 initialLightning = Vector3.zero;
	public Vector3 targetLightning = Vector3.zero;
	public Color lightningColor = Color.white;
	public int lightningSegments = 20;
	public float lightningWidth = 2f;
	public float startWidth = .5f;
	public float endWidth = 0.1f;
	
	// How long it takes to reconstruct the lightning.
	public float lastingTime = 0.5f;
	
	public bool restart = false;
	public bool constantWiggle = false;	
	public bool destroyOnFinish = false;	
	public Material lightningMaterial;
	 
	private float _remainingTime = 0f;
	
	private LineRenderer _lineRenderer;
	
	private const float FRACTION_OF_WIGGLE = 5f;
	
	private float alphaColor = 1f;
	
	// Use this for initialization
	void Start () 
	{
		_lineRenderer = GetComponent<LineRenderer>();
		if (_lineRenderer == null) {
			// The line renderer is added if missing, so the component works on a bare object.
			_lineRenderer = gameObject.AddComponent<LineRenderer>();
		}
		_lineRenderer.SetPosition(0, initialLightning);
		
		// lightningSegments sets the total vertex count for both the outward and return paths.
		_lineRenderer.SetVertexCount(lightningSegments);
		_lineRenderer.material = lightningMaterial;
		
		_lineRenderer.SetWidth(startWidth, endWidth);
		
		_remainingTime = 0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		_remainingTime += ArTimeManager.deltaRealTime;
		// Alpha is (t - L)² / L², which is 1 at t = 0 and 0 at t = L: with L = 0.5 and t = 0.25 it
		// is 0.25.
		alphaColor = Mathf.Pow(_remainingTime - lastingTime, 2) / (lastingTime * lastingTime);
		
		
		if (_remainingTime >= lastingTime) 
		{
			// Without restart or destroy the line stays fully transparent once the time has run
			// out.
			alphaColor = 0f;
			
			if (restart) 
			{
				alphaColor = 1f;
				_remainingTime = 0f;
			}
			else if (destroyOnFinish)
				Destroy(this.gameObject);
		}	
		
		Color finalLightningColor = new Color(lightningColor.r, lightningColor.g, lightningColor.b, alphaColor);
		_lineRenderer.SetColors(finalLightningColor, finalLightningColor);
		
		if (startChar != null) {
			// Character endpoints are re-read every frame so the line tracks moving characters.
			initialLightning = startChar.position.center;
		}
		if (endChar != null) {
			targetLightning = endChar.position.center;
		}
		// Calculate direction of lightning in this frame
		Vector3 dirLightning = targetLightning - initialLightning;
		//wiggle will be perpendicular to the line
		Vector3 dirWiggle = new Vector3(-dirLightning.z, dirLightning.y, dirLightning.x);
		dirWiggle = dirWiggle.normalized;
		
		// Check to see its time to reconstruct the lightning
		if (_remainingTime <= lastingTime / FRACTION_OF_WIGGLE || constantWiggle) 
		{
			_lineRenderer.SetPosition(0, initialLightning);
			
			// With 20 segments, vertices 1 to 8 step one ninth of the way each toward the target,
			// vertex 9 lands on it, vertices 10 to 18 step back, and vertex 19 returns to the
			// start.
			for(int n = 1; n < lightningSegments/2 -1; n++) 
			{
				Vector3 randomPointInLine = initialLightning;
				randomPointInLine += ((targetLightning - initialLightning)/(lightningSegments/2 - 1)) * n;
				randomPointInLine += dirWiggle * Random.Range(-lightningWidth,lightningWidth);
				_lineRenderer.SetPosition(n,randomPointInLine);
			}
			// Circle inflection point
			_lineRenderer.SetPosition(lightningSegments/2 - 1, targetLightning);
			for(int n = lightningSegments/2; n < lightningSegments - 1; n++) 
			{
				Vector3 randomPointInLine = targetLightning;
				randomPointInLine += ((initialLightning - targetLightning)/(lightningSegments/2 - 1)) * (n - (lightningSegments/2 - 1));
				randomPointInLine += dirWiggle * Random.Range(-lightningWidth,lightningWidth);
				_lineRenderer.SetPosition(n,randomPointInLine);
			}
			
			_lineRenderer.SetPosition(lightningSegments - 1, initialLightning);
		}
	}
}
