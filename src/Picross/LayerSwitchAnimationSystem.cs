/*
 * Reacts to OnLayerSwitched by playing the switch sound at half volume. After 0.1 seconds it fires
 * OnLayerModified, which GameboardPreparationSystem handles by repainting the selected layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Picross
{
    public class LayerSwitchAnimationSystem : BaseSystem
    {
        [SerializeField]
        private AudioClip layerSwitchSound;

        [SerializeField]
        private GameObject gameboard;

        private List<SpriteRenderer> renderers;

        protected override void initialize()
        {
            GameEvents.OnLayerSwitched += onLayerSwitched;
        }

        protected override void postInitialize()
        {
            renderers = new List<SpriteRenderer>();
            foreach (Transform tile in gameboard.transform)
            {
                SpriteRenderer renderer = tile.GetComponent<SpriteRenderer>();
                if (renderer != null)
                {
                    renderers.Add(renderer);
                }
            }
        }

        protected override void destructor()
        {
            GameEvents.OnLayerSwitched -= onLayerSwitched;
        }

        private void onLayerSwitched()
        {
            // Started by name, so StopCoroutine("switchCoroutine") could stop it. Each switch
            // starts its own copy, so quick switches each fire OnLayerModified.
            StartCoroutine("switchCoroutine");
        }

        private IEnumerator switchCoroutine()
        {
            AudioSystem.PlayEffect(layerSwitchSound, 0.5f);

            // The repaint waits here, after the sound has begun.
            yield return new WaitForSeconds(0.1f);
            GameEvents.fireLayerModified();
        }
    }
}
