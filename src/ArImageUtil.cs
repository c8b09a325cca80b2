using System;
using System.Collections;
using UnityEngine;

// static functions for performing image operations
public static class ArImageUtil {

	// for some reason this doesn't work if you don't wait
	public static IEnumerator RenderTextureToImage(Camera camera, int width, int height, Action<byte[]> callback) {

		for (var i = 0; i < 2; i++) {
			yield return null;
		}

		// ReadPixels reads from RenderTexture.active, so it has to be set before reading; it is
		// left set afterwards.
		RenderTexture.active = camera.targetTexture;
			
		// read the rendertexture into PNG
		Texture2D tex2D = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex2D.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex2D.Apply();
		byte[] bytes = tex2D.EncodeToPNG();
		// The temporary texture is destroyed once encoded; callers only get the PNG bytes.
		UnityEngine.Object.Destroy(tex2D);
			
		// callback with the bytes
		callback(bytes);
		
		yield return null;
	}

}
