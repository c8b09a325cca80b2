/*
 * Sends a 4x4 colour-channel matrix to the _Channels shader property before the object is drawn.
 * It writes either this renderer's own material copy or the shared material. The INVERT_MATRIX and
 * IDENTITY_MATRIX presets can be assigned to channelMatrix.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ArSpriteChannels : MonoBehaviour
{
    private const string CHANNELS_MATRIX_UNIFORM = "_Channels";
	
    /// <summary>
    /// Applied to (r, g, b, 1), each of the first three rows gives 1 minus that channel, and the
    /// fourth keeps 1. For example, r = 0.2 becomes 0.8.
    /// </summary>
    public static readonly Matrix4x4 INVERT_MATRIX = new Matrix4x4
    {
        m00 = -1, m03 = 1,
        m11 = -1, m13 = 1,
        m22 = -1, m23 = 1,
        m33 =  1
    };

    public static readonly Matrix4x4 IDENTITY_MATRIX = Matrix4x4.identity;
	
    // Starting state will be no coloration
    public Matrix4x4 channelMatrix = Matrix4x4.identity;

    public bool uniqueMaterial = true;

    private Renderer _renderer;

    void Awake()
    {
        _renderer = renderer;
    }

    void OnWillRenderObject()
    {
        // Set the channel matrix in the shader
        if ( uniqueMaterial )
        {
            // OnWillRenderObject fires for each camera that will draw this object, so the matrix
            // is refreshed on every frame it is visible.
            _renderer.material.SetMatrix(CHANNELS_MATRIX_UNIFORM, channelMatrix);
        }
        else
        {
            _renderer.sharedMaterial.SetMatrix(CHANNELS_MATRIX_UNIFORM, channelMatrix);
        }
    }

    void OnDestroy()
    {
        if ( uniqueMaterial )
        {
            // The material copy made through renderer.material is not freed with the object, so it
            // is destroyed here.
            DestroyImmediate( _renderer.material );
        }
    }
}
