/*
 * Static event hub for the level-selection scene, covering hover, exit and press on chapter and
 * level selectors, plus animation and panel milestones. In the code here, OnChapterSelectorDown
 * makes LevelSystem rebuild its panel and fire OnLevelPanelInitialized, and
 * OnLevelShowAnimationFinish lets LevelSystem start publishing hovers. A level press fires
 * OnLevelSelectorDown, which LevelSelectionControlSystem turns into a scene switch.
 * OnReturnToChapterSelection puts LevelSystem back into buffering.
 */
using UnityEngine;

namespace Picross
{
    public class LevelSelectionEvents
    {
        /// <summary>
        /// Handlers take no arguments; the chosen item is shared through static properties such as
        /// LevelSystem.SelectedIcon and ChapterSystem.SelectedChapter.
        /// </summary>
        public delegate void LevelSelectionEvent();
        public static event LevelSelectionEvent OnChapterSelectorEnter;
        public static event LevelSelectionEvent OnChapterSelectorExit;
        public static event LevelSelectionEvent OnChapterSelectorDown;
        public static event LevelSelectionEvent OnChapterShowAnimationFinish;
        public static event LevelSelectionEvent OnLevelSelectorEnter;
        public static event LevelSelectionEvent OnLevelSelectorExit;
        public static event LevelSelectionEvent OnLevelSelectorDown;
        public static event LevelSelectionEvent OnLevelShowAnimationFinish;
        public static event LevelSelectionEvent OnLevelPanelInitialized;
        public static event LevelSelectionEvent OnReturnToChapterSelection;

        #region Firing global events
        /// <summary>
        /// Each fire method tests for null because an event with no handlers is a null delegate and
        /// invoking it would throw; handlers run synchronously in the order they were added.
        /// </summary>
        public static void fireChapterSelectorEnter()
        {
            if (OnChapterSelectorEnter != null)
                OnChapterSelectorEnter();
        }
        public static void fireChapterSelectorExit()
        {
            if (OnChapterSelectorExit != null)
                OnChapterSelectorExit();
        }
        public static void fireChapterSelectorDown()
        {
            if (OnChapterSelectorDown != null)
                OnChapterSelectorDown();
        }
        public static void fireChapterShowAnimationFinish()
        {
            if (OnChapterShowAnimationFinish != null)
                OnChapterShowAnimationFinish();
        }

        public static void fireLevelSelectorEnter()
        {
            if (OnLevelSelectorEnter != null)
                OnLevelSelectorEnter();
        }
        public static void fireLevelSelectorExit()
        {
            if (OnLevelSelectorExit != null)
                OnLevelSelectorExit();
        }
        public static void fireLevelSelectorDown()
        {
            if (OnLevelSelectorDown != null)
                OnLevelSelectorDown();
        }
        public static void fireLevelPanelInitialized()
        {
            if (OnLevelPanelInitialized != null)
                OnLevelPanelInitialized();
        }
        public static void fireLevelShowAnimationFinish()
        {
            if (OnLevelShowAnimationFinish != null)
                OnLevelShowAnimationFinish();
        }
        public static void fireReturnToChapterSelection()
        {
            if (OnReturnToChapterSelection != null)
                OnReturnToChapterSelection();
        }
        #endregion
    }
}
