/*
 * Plays the chapter selection screen's animations and sounds in response to level selection
 * events. It highlights the hovered chapter icon with a halo, restores the icon on exit, and
 * staggers the chapter icons in and out of view. The icon to animate is read from
 * ChapterSystem.SelectedIcon, which ChapterSystem sets before raising each event. Showing ends by
 * raising the chapter show-finish event, which ChapterSystem waits for before sending hover
 * events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Picross
{

    public class ChapterAnimationSystem : BaseSystem
    {

        [SerializeField] private float enterExitAnimationTime;

        [SerializeField] private RectTransform chapterPanel;
        [SerializeField] private Color emptyColor;
        [SerializeField] private RectTransform chapterHalo;

        [SerializeField] private AudioClip scrollDownSound;
        [SerializeField] private AudioClip scrollHoverSound;

        protected override void initialize()
        {
            LevelSelectionEvents.OnChapterSelectorEnter += onChapterSelectorEnter;
            LevelSelectionEvents.OnChapterSelectorExit += onChapterSelectorExit;
            LevelSelectionEvents.OnChapterSelectorDown += onChapterSelectorDown;
            LevelSelectionEvents.OnReturnToChapterSelection += onReturnToChapterSelection;
            // Quitting a level runs the same hide path as picking a chapter.
            GameEvents.OnLevelQuiting += onChapterSelectorDown;
        }

        protected override void destructor()
        {
            LevelSelectionEvents.OnChapterSelectorEnter -= onChapterSelectorEnter;
            LevelSelectionEvents.OnChapterSelectorExit -= onChapterSelectorExit;
            LevelSelectionEvents.OnChapterSelectorDown -= onChapterSelectorDown;
            LevelSelectionEvents.OnReturnToChapterSelection -= onReturnToChapterSelection;
            GameEvents.OnLevelQuiting -= onChapterSelectorDown;
        }

        private void onChapterSelectorEnter()
        {
            AudioSystem.PlayEffect(scrollHoverSound, 0.15f);

            RectTransform icon = ChapterSystem.SelectedIcon;
            chapterHalo.GetComponent<RectTransform>().localPosition = icon.localPosition;
            Image haloImage = chapterHalo.GetComponent<Image>();
            // Alpha is reset to zero so the halo fades in at its new spot instead of continuing
            // from the previous icon's opacity.
            haloImage.color = new Color(haloImage.color.r, haloImage.color.g, haloImage.color.b, 0);
            // Cancelling first stops an unfinished fade on the halo from fighting the new one.
            LeanTween.cancel(chapterHalo);
            LeanTween.alpha(chapterHalo, 1, enterExitAnimationTime);

            LeanTween.cancel(icon);
            LeanTween.color(icon, Color.white, enterExitAnimationTime);
            // Only the Y scale grows, to 1.2, and easeOutBack overshoots briefly before settling.
            LeanTween.scaleY(icon.gameObject, 1.2f, enterExitAnimationTime).setEase(LeanTweenType.easeOutBack);
        }

        private void onChapterSelectorExit()
        {
            AudioSystem.PlayEffect(scrollHoverSound, 0.05f);

            RectTransform icon = ChapterSystem.SelectedIcon;
            LeanTween.cancel(chapterHalo);
            LeanTween.alpha(chapterHalo, 0, enterExitAnimationTime);

            LeanTween.cancel(icon);
            LeanTween.scaleY(icon.gameObject, 1.0f, enterExitAnimationTime).setEase(LeanTweenType.easeOutBack);
        }

        private void onChapterSelectorDown()
        {
            AudioSystem.PlayEffect(scrollDownSound);
            
            LeanTween.cancel(chapterHalo);
            LeanTween.alpha(chapterHalo, 0, enterExitAnimationTime);

            // Started by name, so the string must match the coroutine method's name.
            StartCoroutine("hideChaptersAnimation");
        }

        protected override void postInitialize()
        {
            AudioSystem.PlayEffect(scrollDownSound);
            StartCoroutine("showChaptersAnimation");
        }

        private void onReturnToChapterSelection()
        {
            StartCoroutine("showChaptersAnimation");
        }

        private IEnumerator showChaptersAnimation()
        {
            chapterPanel.gameObject.SetActive(true);

            int index = 0;
            RectTransform lastChild = null;
            foreach (RectTransform child in chapterPanel)
            {
                Image childImage = child.GetComponent<Image>();
                LeanTween.cancel(child);

                lastChild = child;
                // Empty scroll slots keep full scale and fade from clear to emptyColor; chapter
                // icons instead grow vertically from zero.
                if (childImage.sprite.name == "EmptyScroll")
                {
                    child.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    childImage.color = Color.clear;
                    // Each child starts 0.02s after the previous one; with ten children, the last
                    // begins at 0.18s and ends near 0.48s.
                    LeanTween.color(child, emptyColor, 0.3f).setDelay(index * 0.02f);
                }
                else
                {
                    child.localScale = new Vector3(1.0f, 0.0f, 1.0f);
                    LeanTween.scaleY(child.gameObject, 1.0f, 0.3f).setEase(LeanTweenType.easeOutExpo).setDelay(index * 0.02f);
                }
                index++;
            }

            // Every tween lasts 0.3s and the last child starts latest, so once it stops tweening
            // the whole panel is shown.
            while(LeanTween.isTweening(lastChild))
            {
                yield return new WaitForEndOfFrame();
            }
            LevelSelectionEvents.fireChapterShowAnimationFinish();
        }

        private IEnumerator hideChaptersAnimation()
        {
            int index = 0;
            foreach (RectTransform child in chapterPanel)
            {
                LeanTween.cancel(child);
                LeanTween.scale(child, Vector3.zero, 0.3f).setDelay(index * 0.02f);
                index++;
            }

            // After a fixed one-second wait, the panel is deactivated unless CHAPTER_SELECTION was
            // set again in the meantime, so a quick return keeps it active for the show animation.
            yield return new WaitForSeconds(1.0f);
            if (!systems.getFlag(Systems.Flag.CHAPTER_SELECTION))
            {
                chapterPanel.gameObject.SetActive(false);
            }
        }
    }
}
