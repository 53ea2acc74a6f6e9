/*
 * Fills the level panel for the chosen chapter, which holds five levels per chapter, and turns
 * pointer activity on its selectors into level-selection events. When a chapter is pressed,
 * initializePanel reads the current profile and marks each slot as solved, next or locked. It also
 * rebuilds each clickable slot's EventTrigger, whose callbacks publish hover, exit and press
 * through LevelSelectionEvents. Hovers are held back while dontSendEvents is set and the last held
 * one is replayed in Update once it clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Picross
{
    public class LevelSystem : BaseSystem
    {
        #region System methods
        [SerializeField]
        private List<LevelSelector> selectors;
        [SerializeField]
        private RectTransform levelPanel;
        [SerializeField]
        private Color emptyColor;
        [SerializeField]
        private Sprite unknownSprite;

        /// <summary>
        /// Selector hovered while events were held back; an exit clears it so a pointer that
        /// already left is not replayed.
        /// </summary>
        private RectTransform lastEntered;
        private LevelRosterSystem levels;

        /// <summary>
        /// Static so other objects can read the hovered or exited icon through SelectedIcon while
        /// handling LevelSelectorEnter or LevelSelectorExit.
        /// </summary>
        private static RectTransform selectedIcon;
        /// <summary>
        /// Starts true so hovers during the first show animation are buffered; a return to chapter
        /// selection sets it again.
        /// </summary>
        private bool dontSendEvents = true;

        #endregion

        public static RectTransform SelectedIcon
        {
            get { return selectedIcon; }
        }

        [System.Serializable]
        private class LevelSelector
        {
            public Image selectorBackground;
            public Image selectorPicture;
        }

        #region Inherited from Base system
        protected override void initialize()
        {
            levels = GetComponent<LevelRosterSystem>();
            LevelSelectionEvents.OnChapterSelectorDown += initializePanel;
            LevelSelectionEvents.OnLevelShowAnimationFinish += onLevelShowAnimationFinish;
            LevelSelectionEvents.OnReturnToChapterSelection += onReturnToChapterSelection;
        }

        protected override void destructor()
        {
            LevelSelectionEvents.OnChapterSelectorDown -= initializePanel;
            LevelSelectionEvents.OnLevelShowAnimationFinish -= onLevelShowAnimationFinish;
            LevelSelectionEvents.OnReturnToChapterSelection -= onReturnToChapterSelection;
        }

        private void onLevelShowAnimationFinish()
        {
            dontSendEvents = false;
        }

        private void onReturnToChapterSelection()
        {
            dontSendEvents = true;
        }

        private void Update()
        {
            // Replays at most one buffered hover, on the first frame after the flag clears.
            if(!dontSendEvents && lastEntered != null)
            {
                selectedIcon = lastEntered;
                LevelSelectionEvents.fireLevelSelectorEnter();
                lastEntered = null;
            }
        }
        #endregion

        #region Private methods
        private void initializePanel()
        {
            string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            PlayerProfile profile = PlayerProfile.Load(profileName);
            int chapter = ChapterSystem.SelectedChapter;
            // Slot of the first unsolved level in this chapter. For example, 12 solved levels in
            // chapter 2 gives 12 - 10 = 2: slots 0 and 1 show thumbnails, slot 2 shows
            // unknownSprite and is still clickable, and the rest are locked. A negative result
            // locks every slot.
            int unlocked = profile.solvedLevels - chapter * 5;
            int i = 0;
            foreach(LevelSelector selector in selectors)
            {
                if(i < unlocked)
                {
                    selector.selectorBackground.color = Color.white;
                    selector.selectorPicture.color = Color.white;
                    Sprite picture = Resources.Load<Sprite>("Thumbnails/" + levels.getLevelName(chapter, i));
                    selector.selectorPicture.sprite = picture;
                    // The old trigger is removed first so repeated chapter visits do not stack
                    // duplicate listeners.
                    removeChapterEventTriggers(selector.selectorBackground.rectTransform);
                    setChapterEventTriggers(selector.selectorBackground.rectTransform, i);
                }   
                else if(i == unlocked)
                {
                    selector.selectorBackground.color = Color.white;
                    selector.selectorPicture.color = Color.white;
                    selector.selectorPicture.sprite = unknownSprite;
                    removeChapterEventTriggers(selector.selectorBackground.rectTransform);
                    setChapterEventTriggers(selector.selectorBackground.rectTransform, i);
                }
                else
                {
                    selector.selectorBackground.color = emptyColor;
                    selector.selectorPicture.color = Color.clear;
                    removeChapterEventTriggers(selector.selectorBackground.rectTransform);
                }
                i++;
            }
            LevelSelectionEvents.fireLevelPanelInitialized();
        }

        private void removeChapterEventTriggers(RectTransform selector)
        {
            EventTrigger trigger = selector.GetComponent<EventTrigger>();
            if(trigger != null)
            {
                // DestroyImmediate is used because Destroy takes effect only at the end of the
                // frame, and the AddComponent that follows would leave two triggers on the
                // selector.
                DestroyImmediate(trigger);
            }
        }

        private void setChapterEventTriggers(RectTransform selector, int index)
        {
            EventTrigger trigger = selector.gameObject.AddComponent<EventTrigger>();

            EventTrigger.Entry entry;

            //Add Event Trigger for Pointer Enter
            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            // Each lambda captures this call's selector and index, so each slot reports its own
            // position.
            entry.callback.AddListener((eventData) => { onSelectorEnter(selector, index); });
            trigger.triggers.Add(entry);
            //Add Event Trigger for Pointer Exit
            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener((eventData) => { onSelectorExit(selector, index); });
            trigger.triggers.Add(entry);
            //Add Event Trigger for Pointer Down
            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) => { onSelectorDown(selector, index); });
            trigger.triggers.Add(entry);
        }

        private void onSelectorEnter(RectTransform icon, int index)
        {
            // Ignored unless level selection is the active stage, which also blocks input after a
            // level has been pressed.
            if (!systems.getFlag(Systems.Flag.LEVEL_SELECTION))
                return;
            if (dontSendEvents)
            {
                lastEntered = icon;
                return;
            }
            selectedIcon = icon;
            LevelSelectionEvents.fireLevelSelectorEnter();
        }

        private void onSelectorExit(RectTransform icon, int index)
        {
            if (!systems.getFlag(Systems.Flag.LEVEL_SELECTION))
                return;
            // While buffering, leaving a selector drops the pending hover instead of publishing an
            // exit.
            if (dontSendEvents)
            {
                if (lastEntered != null)
                    lastEntered = null;
                return;
            }
            selectedIcon = icon;
            LevelSelectionEvents.fireLevelSelectorExit();
        }

        private void onSelectorDown(RectTransform icon, int index)
        {
            if (!systems.getFlag(Systems.Flag.LEVEL_SELECTION))
                return;
            // Clearing the flag first makes later callbacks return early, so one press starts a
            // single scene switch.
            systems.setFlag(Systems.Flag.LEVEL_SELECTION, false);
            // Global level number; for example, chapter 3, slot 4 gives 19. It is stored before
            // the event fires so listeners can read it.
            int realLevelNumber = ChapterSystem.SelectedChapter * 5 + index;
            PlayerPrefs.SetInt(Const.LEVEL_TO_LOAD_PREF, realLevelNumber);
            LevelSelectionEvents.fireLevelSelectorDown();
        }
        #endregion
    }
}
