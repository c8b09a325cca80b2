/*
 * Full-screen post effect on a camera that pushes vignette, crush, brightness, blue-shift, invert
 * and tint values into a material built from hyperShader. PostEffectsBase's CheckResources path
 * creates that material and disables the effect when the platform lacks support. Unity calls
 * OnRenderImage for each rendered frame. There every value is multiplied by scaleOverallEffect,
 * and the frame is blitted through pass 0 of the material, or copied unchanged when the effect
 * can't run.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ArHyperModeEffect : PostEffectsBase
{
    public float vignetteIntensity = 0.5f;

    public float crushValue = 0.1f; // Decreases final image around the edges of the screen

    public float brightnessShift = 0.1f; // How bright the edges get (as a shift)

    public float blueShift = 0.05f; // Hue shift for vignette toward blue

    public Color vignetteTintColor = new Color( 0.0f, 0.57f, 1.0f );

    public float vignetteInvertAmount = 0.0f;

    public Shader hyperShader;

    /// <summary>
    /// Master multiplier for every setting below. At the default 0 the shader still runs, but with
    /// all values and the tint zeroed. Only a negative value skips the shader entirely.
    /// </summary>
    public float scaleOverallEffect = 0.0f;

    private Material _hyperMaterial;
    
    public override bool CheckResources ()
    {
		CheckSupport (false); // No depth flag
		
        // Passing the current material back in lets the helper return it again rather than build a
        // new one on every frame.
        _hyperMaterial = CheckShaderAndCreateMaterial(hyperShader, _hyperMaterial);
	    
        if (!isSupported)
        {
            ReportAutoDisable ();
        }
        return isSupported;				
    }
    
    public void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        // CheckResources runs on every frame, so a shader that becomes unsupported falls back to a
        // plain copy right away.
        if ( CheckResources() == false || scaleOverallEffect < 0 )
        {
            Graphics.Blit( source, destination );
            return;
        }

        _hyperMaterial.SetFloat( "_Intensity", vignetteIntensity * scaleOverallEffect );
        _hyperMaterial.SetFloat( "_CrushValue", crushValue * scaleOverallEffect );
        _hyperMaterial.SetFloat( "_BrightnessShift", brightnessShift * scaleOverallEffect );
        _hyperMaterial.SetFloat( "_BlueShift", blueShift * scaleOverallEffect );
        _hyperMaterial.SetFloat( "_InvertAmount", vignetteInvertAmount * scaleOverallEffect );

        // The tint's alpha is scaled too. At a scale of 0.5 the default colour becomes (0, 0.285,
        // 0.5, 0.5).
        _hyperMaterial.SetColor( "_TintColor", vignetteTintColor * scaleOverallEffect );

        Graphics.Blit(source, destination, _hyperMaterial, 0);
    }
}
