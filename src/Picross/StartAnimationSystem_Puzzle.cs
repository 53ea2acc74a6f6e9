/*
 * Plays the level intro. After 0.5 s the board scales in and the layer selection panel slides in.
 * After another 0.5 s, hints are invalidated, which triggers the first hint composition, and the
 * control panel's buttons pop in. Each button grows from zero to 1.3, then settles to 1, staggered
 * by 0.1 s per child.
 */
using System.Collections;
using UnityEngine;

namespace Picross
{
    public class StartAnimationSystem_Puzzle : BaseSystem
    {
        [SerializeField] private RectTransform layerSelectionPanel;
        [SerializeField] private RectTransform controlPanel;
        [SerializeField] private GameObject gameboard;
        [SerializeField] private AudioClip stoneDrop;
        [SerializeField] private AudioClip woodDrop;

        private int createdTileCounter;
        private int preparedTileCounter;

        public StartAnimationSystem_Puzzle()
        {
        }

        override protected void initialize()
        {
            // The coroutine is started by its name as a string.
            StartCoroutine("animationCoroutine");
        }

        private IEnumerator animationCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            showGameboard();
            showLayerSelectionPanel();
            yield return new WaitForSeconds(0.5f);
            // Fired only after the board and layer panel animations have started.
            GameEvents.fireHintsInvalidated();
            showControlPanel();
        }

        private void showGameboard()
        {
            LeanTween.scale(gameboard, Vector3.one, 1f).setEase(LeanTweenType.easeOutBack);
        }

        private void showLayerSelectionPanel()
        {
            LeanTween.moveX(layerSelectionPanel, 142, 1).setEase(LeanTweenType.easeOutBounce);
            AudioSystem.PlayEffect(woodDrop, 1f);
            int i = 0;

            foreach (RectTransform rect in layerSelectionPanel)
            {
                // Children whose names start with "Halo" are left untouched and do not advance the
                // stagger.
                if (rect.name.StartsWith("Halo"))
                {
                    continue;
                }
                rect.localScale = Vector3.zero;

                // Example for i = 2: grows to 1.3 at 0.7 s, then at 1.2 s bounces to 1 with the
                // stone sound.
                LeanTween.delayedCall(rect.gameObject, 0.5f + i * 0.1f, () =>
                {
                    LeanTween.scale(rect, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setEase(LeanTweenType.easeOutBack);
                });

                LeanTween.delayedCall(rect.gameObject, 1 + i * 0.1f, () =>
                {
                    AudioSystem.PlayEffect(stoneDrop, 1f);
                    LeanTween.scale(rect, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutBounce);
                });
                i++;
            }
        }

        private void showControlPanel()
        {
            int i = 0;
            foreach (RectTransform rect in controlPanel)
            {
                rect.localScale = Vector3.zero;
                LeanTween.delayedCall(rect.gameObject, 0.5f + i * 0.1f, () =>
                {
                    LeanTween.scale(rect, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setEase(LeanTweenType.easeOutBack);
                });
                LeanTween.delayedCall(rect.gameObject, 1 + i * 0.1f, () =>
                {
                    // Control buttons settle with easeInBack over 0.5 s and no sound.
                    LeanTween.scale(rect, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInBack);
                });
                i++;
            }
        }
    }
}
