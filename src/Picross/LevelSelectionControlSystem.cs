/*
 * Drives leaving the level-selection scene. The return button steps back from level selection to
 * chapter selection, then from chapter selection to the main menu. A pressed level selector sends
 * the player to the puzzle or play scene, depending on the current profile's game mode. Every
 * scene change goes through one coroutine, which shrinks the return button, notifies listeners and
 * loads the scene after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross
{
    public class LevelSelectionControlSystem : BaseSystem
    {
        #region System variables
        [SerializeField]
        private RectTransform returnButton;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            // Starts at zero scale so the ease-out-back tween grows it into view over one second.
            returnButton.localScale = Vector3.zero;
            LeanTween.scale(returnButton, Vector3.one, 1.0f).setEaseOutBack();
            LevelSelectionEvents.OnLevelSelectorDown += onLevelSelectorDown;
        }

        protected override void destructor()
        {
            LevelSelectionEvents.OnLevelSelectorDown -= onLevelSelectorDown;
        }
        #endregion

        #region Viewer methods
        public void onReturnCallback()
        {
            // The two flags act as a two-step back stack; if neither is set, the press does
            // nothing.
            if(systems.getFlag(Systems.Flag.LEVEL_SELECTION))
            {
                systems.setFlag(Systems.Flag.LEVEL_SELECTION, false);
                systems.setFlag(Systems.Flag.CHAPTER_SELECTION, true);
                LevelSelectionEvents.fireReturnToChapterSelection();
            }
            else if(systems.getFlag(Systems.Flag.CHAPTER_SELECTION))
            {
                systems.setFlag(Systems.Flag.CHAPTER_SELECTION, false);
                StartCoroutine(levelSwitchCoroutine(Const.MAIN_MENU_INDEX));
            }
        }
        #endregion

        #region Private methods
        private void onLevelSelectorDown()
        {
            string profileName = PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF, string.Empty);
            PlayerProfile profile = PlayerProfile.Load(profileName);
            if (profile.gameMode == (int)PlayerProfile.GameMode.BRAIN_BREAKER)
                StartCoroutine(levelSwitchCoroutine(Const.PUZZLE_SCENE_INDEX));
            else
                StartCoroutine(levelSwitchCoroutine(Const.PLAY_SCENE_INDEX));
        }

        private IEnumerator levelSwitchCoroutine(int scene)
        {
            PlayerPrefs.SetInt("editorTest", 0);
            LeanTween.scale(returnButton, Vector3.zero, 1.0f).setEaseInBack();
            GameEvents.fireLevelQuiting();
            // Waits the same 1.0 s as the shrink tween, so the button is gone before the scene
            // changes.
            yield return new WaitForSeconds(1.0f);
            SceneManager.LoadScene(scene);
        }
        #endregion
    }
}
