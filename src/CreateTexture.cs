using UnityEngine;

// this class creates a procedural texture (stored as an asset with with storage mode "PreserveAssets" and "UnloadUnusedAssets").
public class CreateTexture : MonoBehaviour {
	
	[SerializeThis]
	private Texture2D texture;
	
	public Texture2D referenceTexture;

	void Start () {
        if ( LevelSerializer.IsDeserializing )
            return;

		// Shader.Find only finds shaders that are included in the build.
		Material mat = new Material(Shader.Find("Transparent/Diffuse"));
		
		// About 80% of starts build a 2x2 texture whose diagonal pixels share a color; the rest
		// use the shared referenceTexture.
		if (Random.value < 0.8f) {
			texture = new Texture2D(2,2);
			Color color1 = new Color(Random.value, Random.value, Random.value, 1f);
			Color color2 = new Color(Random.value, Random.value, Random.value, 1f);
			texture.SetPixel(0,0, color1);
			texture.SetPixel(0,1, color2);
			texture.SetPixel(1,1, color1);
			texture.SetPixel(1,0, color2);
			texture.Apply();
		} else {
			texture = referenceTexture;
		}
		
		mat.mainTexture = texture;
		
        renderer.material = mat;
	}
}
