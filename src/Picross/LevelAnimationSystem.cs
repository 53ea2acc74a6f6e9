/*
 * Animates the level selection panel in the same way as the chapter panel. The hovered level icon,
 * read from LevelSystem.SelectedIcon, gets a halo and a scale-up. The panel pops in with a stagger
 * when it is initialized and shrinks with a stagger when a level is picked or the player returns
 * to chapter selection. The show coroutine raises the level show-finish event after a fixed delay,
 * and the hide coroutine deactivates the panel only if LEVEL_SELECTION is off by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Picross
{

    public class LevelAnimationSystem : BaseSystem
    {
        [SerializeField] private float enterExitAnimationTime;

        [SerializeField] private RectTransform levelPanel;
        [SerializeField] private RectTransform levelHalo;

        [SerializeField] private AudioClip frameDownSound;
        [SerializeField] private AudioClip frameHoverSound;

        protected override void initialize()
        {
            LevelSelectionEvents.OnLevelSelectorEnter += onLevelSelectorEnter;
            LevelSelectionEvents.OnLevelSelectorExit += onLevelSelectorExit;
            // Picking a level and going back to chapters share the same hide animation and sound.
            LevelSelectionEvents.OnLevelSelectorDown += hideLevelAnimation;
            LevelSelectionEvents.OnReturnToChapterSelection += hideLevelAnimation;
            LevelSelectionEvents.OnLevelPanelInitialized += onLevelPanelInitialized;
        }

        protected override void destructor()
        {
            LevelSelectionEvents.OnLevelSelectorEnter -= onLevelSelectorEnter;
            LevelSelectionEvents.OnLevelSelectorExit -= onLevelSelectorExit;
            LevelSelectionEvents.OnLevelSelectorDown -= hideLevelAnimation;
            LevelSelectionEvents.OnReturnToChapterSelection -= hideLevelAnimation;
            LevelSelectionEvents.OnLevelPanelInitialized -= onLevelPanelInitialized;
        }

        private void onLevelSelectorEnter()
        {
            AudioSystem.PlayEffect(frameHoverSound, 0.15f);

            RectTransform icon = LevelSystem.SelectedIcon;
            levelHalo.GetComponent<RectTransform>().localPosition = icon.localPosition;
            Image haloImage = levelHalo.GetComponent<Image>();
            // Alpha is zeroed so the halo fades in fresh at the new icon.
            haloImage.color = new Color(haloImage.color.r, haloImage.color.g, haloImage.color.b, 0);
            LeanTween.cancel(levelHalo);
            LeanTween.alpha(levelHalo, 1, enterExitAnimationTime);

            LeanTween.cancel(icon);
            LeanTween.color(icon, Color.white, enterExitAnimationTime);
            // Uniform scale to 1.1, unlike the chapter icons, which only stretch in Y.
            LeanTween.scale(icon.gameObject, new Vector3(1.1f, 1.1f, 1.1f), enterExitAnimationTime).setEase(LeanTweenType.easeOutBack);
        }

        private void onLevelSelectorExit()
        {
            AudioSystem.PlayEffect(frameHoverSound, 0.05f);

            RectTransform icon = LevelSystem.SelectedIcon;
            LeanTween.cancel(levelHalo);
            LeanTween.alpha(levelHalo, 0, enterExitAnimationTime);

            LeanTween.cancel(icon);
            LeanTween.scale(icon.gameObject, Vector3.one, enterExitAnimationTime).setEase(LeanTweenType.easeOutBack);
        }

        private void hideLevelAnimation()
        {
            AudioSystem.PlayEffect(frameDownSound);

            LeanTween.cancel(levelHalo);
            LeanTween.alpha(levelHalo, 0, enterExitAnimationTime);

            StartCoroutine("hideLevelsAnimation");
        }

        private void onLevelPanelInitialized()
        {
            StartCoroutine("showLevelAnimation");
        }

        private IEnumerator showLevelAnimation()
        {
            AudioSystem.PlayEffect(frameHoverSound, 0.2f);

            int index = 0;
            foreach (RectTransform child in levelPanel)
            {
                Image childImage = child.GetComponent<Image>();

                // Scale is zeroed before the panel is activated below, so the icons never show a
                // frame at full size.
                child.localScale = new Vector3(0.0f, 0.0f, 1.0f);
                LeanTween.scaleX(child.gameObject, 1.0f, 0.3f).setEase(LeanTweenType.easeOutExpo).setDelay(index * 0.1f);
                // Y starts 0.1s after X, so each icon widens first and then grows tall; child k
                // finishes at 0.1 + 0.1k + 0.3 seconds, which is 0.8s for the fifth.
                LeanTween.scaleY(child.gameObject, 1.0f, 0.3f).setEase(LeanTweenType.easeOutExpo).setDelay(0.1f + index * 0.1f);
                index++;
            }
            levelPanel.gameObject.SetActive(true);

            // Timed rather than tied to the tweens: the finish event fires 0.6s after the show
            // starts, whatever the child count.
            yield return new WaitForSeconds(0.6f);
            LevelSelectionEvents.fireLevelShowAnimationFinish();
        }

        private IEnumerator hideLevelsAnimation()
        {
            int index = 0;
            foreach (RectTransform child in levelPanel)
            {
                LeanTween.cancel(child);
                LeanTween.scale(child, Vector3.zero, 0.3f).setDelay(index * 0.02f);
                index++;
            }

            yield return new WaitForSeconds(1.0f);
            // Keeps the panel active if level selection was entered again during the wait.
            if (!systems.getFlag(Systems.Flag.LEVEL_SELECTION))
            {
                levelPanel.gameObject.SetActive(false);
            }
        }
    }
}
