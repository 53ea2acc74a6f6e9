/*
 * Plays the level's intro sequence once, started from initialize. A coroutine staggers the pieces:
 * after 0.5 s the board scales up and the layer panel slides in. The mistakes panel follows 0.25 s
 * later, in standard mode only. Next, hints are invalidated and the item panel slides up, and
 * finally the control buttons pop in. Each panel's children start at zero scale and grow on
 * delayed calls spaced 0.1 s apart.
 */
using System.Collections;
using UnityEngine;

namespace Picross
{
    public class StartAnimationSystem : BaseSystem
    {
        [SerializeField]
        private RectTransform layerSelectionPanel;

        [SerializeField]
        private RectTransform mistakesPanel;

        [SerializeField]
        private RectTransform itemPanel;

        [SerializeField]
        private RectTransform controlPanel;

        [SerializeField]
        private GameObject gameboard;

        [SerializeField]
        private AudioClip stoneDrop;

        [SerializeField]
        private AudioClip woodDrop;

        private int createdTileCounter = 0;
        private int preparedTileCounter = 0;

        protected override void initialize()
        {
            StartCoroutine("animationCoroutine");
        }

        private IEnumerator animationCoroutine()
        {
            PlayerProfile profile = PlayerProfile.Load(PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF));

            yield return new WaitForSeconds(0.5f);
            showGameboard();

            showLayerSelectionPanel();
            yield return new WaitForSeconds(0.25f);

            if (profile.gameMode == (int)PlayerProfile.GameMode.STANDART)
            {
                showPanel(mistakesPanel, true, 110f);
            }
            // The wait runs even when the mistakes panel is skipped, so the later steps keep the
            // same timing in every mode.
            yield return new WaitForSeconds(0.25f);

            // By this point 1 s has passed since the start: 0.5 + 0.25 + 0.25.
            GameEvents.fireHintsInvalidated();
            showPanel(itemPanel, false, 85f);
            yield return new WaitForSeconds(0.25f);

            showControlPanel();
        }

        private void showGameboard()
        {
            LeanTween.scale(gameboard, Vector3.one, 1).setEase(LeanTweenType.easeOutBack);
        }

        private void showLayerSelectionPanel()
        {
            LeanTween.moveX(layerSelectionPanel, 142f, 1).setEase(LeanTweenType.easeOutBounce);
            AudioSystem.PlayEffect(woodDrop, 1f);

            int i = 0;
            foreach (RectTransform rect in layerSelectionPanel)
            {
                // Halo children are skipped and do not advance i, so the stagger counts only the
                // buttons.
                if (rect.name.StartsWith("Halo"))
                {
                    continue;
                }

                rect.localScale = Vector3.zero;
                // Child i starts growing at 0.5 + 0.1·i seconds and overshoots to 1.3. For
                // example, the third button (i = 2) starts at 0.7 s and settles back to 1 with a
                // bounce from 1.2 s.
                LeanTween.delayedCall(rect.gameObject, 0.5f + i * 0.1f, () =>
                {
                    LeanTween.scale(rect, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setEase(LeanTweenType.easeOutBack);
                });
                LeanTween.delayedCall(rect.gameObject, 1f + i * 0.1f, () =>
                {
                    // Each button plays its own drop sound as it settles.
                    AudioSystem.PlayEffect(stoneDrop, 1f);
                    LeanTween.scale(rect, new Vector3(1f, 1f, 1f), 1).setEase(LeanTweenType.easeOutBounce);
                });
                i++;
            }
        }

        /// <summary>
        /// movingOnX chooses the axis, and to is the target coordinate on that axis.
        /// </summary>
        private void showPanel(RectTransform panel, bool movingOnX, float to)
        {
            if (movingOnX)
            {
                LeanTween.moveX(panel, to, 1).setEase(LeanTweenType.easeOutBounce);
            }
            else
            {
                LeanTween.moveY(panel, to, 1).setEase(LeanTweenType.easeOutBounce);
            }

            AudioSystem.PlayEffect(woodDrop, 1f);

            int i = 0;
            foreach (RectTransform rect in panel)
            {
                // Every child is hidden at once, then each grows to 1 at 0.5 + 0.1·i seconds; the
                // lambdas capture each iteration's rect.
                rect.localScale = Vector3.zero;
                LeanTween.delayedCall(rect.gameObject, 0.5f + i * 0.1f, () =>
                {
                    LeanTween.scale(rect, new Vector3(1f, 1f, 1f), 1).setEase(LeanTweenType.easeOutBack);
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
                LeanTween.delayedCall(rect.gameObject, 1f + i * 0.1f, () =>
                {
                    // Control buttons settle with easeInBack over 0.5 s, unlike the bouncing layer
                    // buttons.
                    LeanTween.scale(rect, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInBack);
                });
                i++;
            }
        }
    }
}
