/*
 * Fades and switches off a set of atmosphere renderers through an LODManager. Start records each
 * renderer's material alpha, then builds the LODManager with two callbacks: one scales every
 * renderer's alpha down from its recorded value, the other activates or deactivates the renderers'
 * game objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtmosphereLODManager : MonoBehaviour
{
    [Header("Setup")]
    [SerializeField] private List<Renderer> atmosphereRenderers;

    [Header("Disable with distance")]
    [SerializeField] private bool disableWithDistance;
    [SerializeField] private float distanceToDisableAt;

    [Header("Disable with low graphics mode")]
    [SerializeField] private bool disableWithLowGraphics;

    private LODManager lodManager;
    
    // Will cache these values at start and fade down from here
    private Dictionary<Renderer, float> renderersToStartingAlphas = new Dictionary<Renderer, float>();

    void Start()
    {
        // Must run before the LODManager is built, because the fade callback looks up each
        // renderer's recorded alpha and a missing key would throw.
        PopulateRendererStartingAlphas();

        lodManager = new LODManager(this, disableWithDistance, distanceToDisableAt, disableWithLowGraphics, 
                (float fadeAmount) => 
                {
                    SetRendererFades(fadeAmount);
                },
                (enabled) => 
                {
                    atmosphereRenderers.ForEach((renderer) => renderer.gameObject.SetActive(enabled));
                });
    }

    private void SetRendererFades(float fadeAmount)
    {
        foreach (var renderer in atmosphereRenderers)
        {
            var maxVal = renderersToStartingAlphas[renderer];
            // A fade of 0 keeps the recorded alpha and 1 gives zero; for example, a starting alpha
            // of 0.8 at fade 0.25 gives 0.6.
            var targetVal = maxVal * (1 - fadeAmount);
            GraphicsUtilities.SetParticleAdditiveMatAlpha(renderer.material, targetVal);
        }
    }

    private void PopulateRendererStartingAlphas()
    {
        atmosphereRenderers.ForEach((renderer) => 
        {
            renderersToStartingAlphas[renderer] = GraphicsUtilities.GetParticleAdditiveMatAlpha(renderer.material);    
        });
    }
}
