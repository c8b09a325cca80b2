// Stand-in for Unity's Standard Assets image effects (PostEffectsBase, MotionBlur): plain MonoBehaviours keeping their fields, drawing nothing.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PostEffectsBase : MonoBehaviour {
	protected bool isSupported = true;

	public virtual bool CheckResources() {
		return isSupported;
	}

	protected bool CheckSupport(bool needDepth) {
		isSupported = true;
		return true;
	}

	// Keeps the material when it already uses the shader, otherwise makes one for it; null without a shader.
	protected Material CheckShaderAndCreateMaterial(Shader shader, Material material) {
		if (shader == null) {
			enabled = false;
			isSupported = false;
			return null;
		}
		if (material != null && material.shader == shader) return material;
		return new Material(shader);
	}

	protected void ReportAutoDisable() {
		Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}
}

[RequireComponent(typeof(Camera))]
public class MotionBlur : MonoBehaviour {
	public float blurAmount = 0.8f;
}
