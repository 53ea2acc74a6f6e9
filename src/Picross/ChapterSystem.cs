/*
 * Builds the chapter selection icons from the current player profile and turns pointer events on
 * them into chapter selection events. Unlocked icons get an EventTrigger whose enter, exit and
 * down entries set the static SelectedIcon and SelectedChapter before raising the matching event,
 * so listeners read the new values. While dontSendEvents is set, enters are held in lastEntered
 * and replayed from Update once the show animation finishes. A down clears CHAPTER_SELECTION and
 * sets LEVEL_SELECTION, after which the handlers ignore pointer events.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Picross
{
    public class ChapterSystem : BaseSystem
    {

        [SerializeField] private RectTransform chapterPanel;
        [SerializeField] private Sprite emptySprite;
        [SerializeField] private Color emptyColor;

        private RectTransform lastEntered;
        private int lastChapter;
        private LevelRosterSystem levels;
        /// <summary>
        /// Static, so ChapterAnimationSystem reads the current icon through SelectedIcon without a
        /// reference to this component.
        /// </summary>
        private static RectTransform selectedIcon;
        private static int selectedChapter = 0;
        /// <summary>
        /// Starts true: no hover events go out until the first show animation has finished.
        /// </summary>
        private bool dontSendEvents = true;

        public static int SelectedChapter
        {
            get
            {
                return selectedChapter;
            }
        }

        public static RectTransform SelectedIcon
        {
            get
            {
                return selectedIcon;
            }
        }

        protected override void initialize()
        {
            systems.setFlag(Systems.Flag.CHAPTER_SELECTION, true);
            levels = GetComponent<LevelRosterSystem>();
            string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            PlayerProfile profile = PlayerProfile.Load(profileName);

            // Every five solved levels unlock one more chapter, and the comparison below is
            // inclusive: 12 solved gives 2, so chapters 0, 1 and 2 are playable.
            int numPlayableChapters = profile.solvedLevels / 5;
            int chapter = 0;
            foreach (RectTransform icon in chapterPanel)
            {
                Image iconImage = icon.GetComponent<Image>();
                if (chapter <= numPlayableChapters)
                {
                    iconImage.sprite = levels.getChapterIcon(chapter);
                    setChapterEventTriggers(icon, chapter);
                }
                else
                {
                    // Locked slots get no triggers, so they never raise selection events.
                    iconImage.sprite = emptySprite;
                    iconImage.color = emptyColor;
                }
                chapter++;
            }

            LevelSelectionEvents.OnChapterShowAnimationFinish += onChapterShowAnimationFinish;
        }

        protected override void destructor()
        {
            LevelSelectionEvents.OnChapterShowAnimationFinish -= onChapterShowAnimationFinish;
        }

        private void onChapterShowAnimationFinish()
        {
            dontSendEvents = false;
        }

        private void Update()
        {
            if(!dontSendEvents && lastEntered != null)
            {
                // Replays an enter that arrived during the show animation, at most once because
                // lastEntered is cleared.
                selectedIcon = lastEntered;
                selectedChapter = lastChapter;
                LevelSelectionEvents.fireChapterSelectorEnter();
                lastEntered = null;
            }
        }

        private void setChapterEventTriggers(RectTransform selector, int index)
        {
            // The lambdas capture this call's selector and index, so each icon reports its own
            // chapter.
            EventTrigger chapterTrigger = selector.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry enterEntry = new EventTrigger.Entry();
            enterEntry.eventID = EventTriggerType.PointerEnter;
            enterEntry.callback.AddListener((eventData) =>
            {
                onSelectorEnter(selector, index);
            });
            chapterTrigger.triggers.Add(enterEntry);

            EventTrigger.Entry exitEntry = new EventTrigger.Entry();
            exitEntry.eventID = EventTriggerType.PointerExit;
            exitEntry.callback.AddListener((eventData) =>
            {
                onSelectorExit(selector, index);
            });
            chapterTrigger.triggers.Add(exitEntry);

            EventTrigger.Entry downEntry = new EventTrigger.Entry();
            downEntry.eventID = EventTriggerType.PointerDown;
            downEntry.callback.AddListener((eventData) =>
            {
                onSelectorDown(selector, index);
            });
            chapterTrigger.triggers.Add(downEntry);
        }

        private void onSelectorEnter(RectTransform icon, int index)
        {
            if(!systems.getFlag(Systems.Flag.CHAPTER_SELECTION))
            {
                return;
            }

            if (dontSendEvents)
            {
                // Only the latest hovered icon is remembered; an earlier one is overwritten.
                lastEntered = icon;
                lastChapter = index;
                return;
            }

            selectedIcon = icon;
            selectedChapter = index;
            LevelSelectionEvents.fireChapterSelectorEnter();
        }


        private void onSelectorExit(RectTransform icon, int index)
        {
            if (!systems.getFlag(Systems.Flag.CHAPTER_SELECTION))
            {
                return;
            }
            if (dontSendEvents)
            {
                // Leaving any icon drops the pending enter, so an icon the pointer has already
                // left is not highlighted later.
                if (lastEntered != null)
                {
                    lastEntered = null;
                }
                return;
            }

            selectedIcon = icon;
            selectedChapter = index;
            LevelSelectionEvents.fireChapterSelectorExit();
        }

        private void onSelectorDown(RectTransform icon, int index)
        {
            if (!systems.getFlag(Systems.Flag.CHAPTER_SELECTION))
            {
                return;
            }

            systems.setFlag(Systems.Flag.CHAPTER_SELECTION, false);
            systems.setFlag(Systems.Flag.LEVEL_SELECTION, true);
            // Buffering is switched back on, so hovers after a return to chapter selection wait
            // for the next show animation to finish.
            dontSendEvents = true;

            selectedIcon = icon;
            selectedChapter = index;
            LevelSelectionEvents.fireChapterSelectorDown();
        }
    }
}
