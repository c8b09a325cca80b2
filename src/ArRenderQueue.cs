/*
 * Sets the render queue of the material used by this object's Renderer, NGUI sprite atlas or
 * ParticleSystem, depending on renderType. Start applies it at once, or after waitExtraFrames
 * frames through a coroutine, and Apply reruns the same delayed path. uniqueMaterial chooses
 * between changing the shared material and a per-object copy. A copy made through
 * renderer.material is remembered and destroyed in OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections;

public class ArRenderQueue : MonoBehaviour
{
    /// <summary>
    /// Lower queues draw first. 3000 is Unity's Transparent queue and 4000 its Overlay queue, so
    /// the 2992 to 2999 layers draw just before default transparent objects, in the order listed.
    /// </summary>
    public enum RenderQueue
    {
        BACKGROUND =        2992,
        MIDGROUND =         2993,
        TERRAIN_BOTTOM =    2994,

        BRIDGES =           2995,
        TERRAIN =           2996,
        TERRAIN_DECALS =    2997,

        SHADOWS =           2998,
        HEALTH_RINGS =      2999,
        DEFAULT =           3000,

        HEALTH_BAR =        3010,

        MASK =              3020,
        OVERLAY =           4000
    };

    public enum RenderType
    {
        RENDERER,
        NGUI_SPRITE,
        PARTICLE_SYSTEM
    }

    public RenderQueue renderQueue = RenderQueue.DEFAULT;

    public RenderType renderType = RenderType.RENDERER;

    // Makes this renderer have a unique material
    public bool uniqueMaterial = false;

    // Apply after this many extra frames (in case script initialization order
    // fails). Only applied at game start and not on subsequent Apply() calls.
    public int waitExtraFrames = 0;
    
    private Material _createdMaterial = null;

    void Start()
    {
        // With no wait, applying directly avoids starting a coroutine.
        if ( waitExtraFrames == 0 )
        {
            DoApply();
        }
        else
        {
            Apply();
        }
    }

    /// <summary>
    /// Waits waitExtraFrames frames on every call before applying. With 0, DoApply runs
    /// synchronously inside StartCoroutine.
    /// </summary>
    public void Apply()
    {
        StartCoroutine(DelayApply());
    }

    private IEnumerator DelayApply()
    {
        // A local copy is used so the public field is unchanged. With waitExtraFrames = 2 it
        // yields twice, and DoApply runs two frames after the call.
        int frames = waitExtraFrames;
        while ( frames > 0 )
        {
            --frames;
            yield return null;
        }
        DoApply();
    }
    

    private void DoApply()
    {
        if ( renderType == RenderType.RENDERER )
        {
            Renderer renderer = GetComponent<Renderer>();

            if ( renderer != null )
            {
                if ( !uniqueMaterial )
                {
                    // This changes the material itself, so every renderer that uses it moves to
                    // this queue.
                    renderer.sharedMaterial.renderQueue = (int)renderQueue;
                }
                else
                {
                    // Reading renderer.material gives this renderer its own copy the first time
                    // and the same copy afterwards. The reference is kept so OnDestroy can free
                    // it.
                    renderer.material.renderQueue = (int)renderQueue;
                    _createdMaterial = renderer.material;
                }
            }
        }
        else if ( renderType == RenderType.NGUI_SPRITE )
        {
            UISprite sprite = GetComponent<UISprite>( );

            if ( sprite != null )
            {

                if ( !uniqueMaterial )
                {
                    // Every sprite drawn from this atlas shares this material, so all of them
                    // change queue.
                    sprite.atlas.spriteMaterial.renderQueue = (int)renderQueue;
                }
                else
                {
                    // Adds a UIAtlas component to this object and copies the old atlas into it.
                    // The new atlas gets its own material cloned from the old one with the new
                    // queue, and the original material stays unchanged.
                    UIAtlas oldAtlas = sprite.atlas;
                    UIAtlas newAtlas = gameObject.AddComponent<UIAtlas>( );
                    oldAtlas.CopyTo( ref newAtlas );
                    Material material = new Material( oldAtlas.spriteMaterial );
                    material.renderQueue = (int)renderQueue;
                    newAtlas.spriteMaterial = material;
                }
            }
        }
        else if ( renderType == RenderType.PARTICLE_SYSTEM )
        {
            ParticleSystem particleSystem = GetComponent<ParticleSystem>();
            if ( particleSystem != null )
            {
                Renderer renderer = particleSystem.renderer;

                if ( !uniqueMaterial )
                {
                    renderer.sharedMaterial.renderQueue = (int)renderQueue;
                }
                else
                {
                    renderer.material.renderQueue = (int)renderQueue;
                    _createdMaterial = renderer.material;
                }
            }
        }
    }

    void OnDestroy()
    {
        // Must do manual cleanup
        if ( uniqueMaterial && _createdMaterial != null )
        {
            // Unity does not free instantiated materials when their object is destroyed, so the
            // copy is destroyed here.
            DestroyImmediate( _createdMaterial );
        }
    }
}
