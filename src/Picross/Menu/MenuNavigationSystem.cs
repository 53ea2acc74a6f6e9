/*
 * Runs the main menu's navigation panel, which appears when a profile is selected and hides on a
 * profile change. Its buttons either open a sub-menu, by firing that sub-menu's event and hiding
 * the panel, or leave the menu. Play and exit both run transferRutine, which fires OnMenuQuiting,
 * waits one second, then loads the level-selection scene or quits. Escape is polled here and
 * broadcast as OnEscapePressed so each open sub-panel can react.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross.Menu
{
    public class MenuNavigationSystem : BaseSystem
    {
        #region System variables
        [SerializeField]
        private GameObject navigationPanel;
        #endregion

        #region Inherited from Base system
        protected override void initialize()
        {
            navigationPanel.SetActive(false);
            MainMenuEvents.OnProfileSelected += showPanel;
            MainMenuEvents.OnProfileChange += hidePanel;
        }

        protected override void destructor()
        {
            MainMenuEvents.OnProfileSelected -= showPanel;
            MainMenuEvents.OnProfileChange -= hidePanel;
        }
        #endregion

        #region Private manipulators
        private void showPanel()
        {
            PanelAnimationSystem.ShowPanel(navigationPanel, 0.2f);
        }

        private void hidePanel()
        {
            PanelAnimationSystem.HidePanel(navigationPanel, 0.2f);
        }
        #endregion

        #region Viewer methods
        public void onPlay()
        {
            PlayerProfile profile = ProfileSelectionSystem.SelectedProfile;
            int solvedCount = profile.solvedLevels;
            // Stores the solved count as the level to load. In LevelSystem's chapter*5+slot
            // numbering this is the first unsolved level; for example, 12 solved gives level 12,
            // which is chapter 2, slot 2.
            PlayerPrefs.SetInt(Const.LEVEL_TO_LOAD_PREF, solvedCount);
            PlayerPrefs.SetInt("editorTest", 0);
            // A fresh identifier for each play session, formatted as 32 hex digits without
            // hyphens.
            string gameId = System.Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(Const.CURRENT_GAME_ID_PREF, gameId);
            PlayerPrefs.SetInt(Const.GAME_STARTED, 0);
            StartCoroutine(transferRutine(true));
        }

        public void onOptions()
        {
            MainMenuEvents.fireOpenOptions();
            PanelAnimationSystem.HidePanel(navigationPanel, 0.2f);
        }

        public void onFeedback()
        {
            MainMenuEvents.fireFeedbackInitialized();
            PanelAnimationSystem.HidePanel(navigationPanel, 0.2f);
        }

        public void onThanks()
        {
            MainMenuEvents.fireOpenThanks();
            PanelAnimationSystem.HidePanel(navigationPanel, 0.2f);
        }

        public void onExit()
        {
            StartCoroutine(transferRutine(false));
        }
        #endregion

        #region Private event listeners
        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                MainMenuEvents.fireEscapePressed();
            }
        }
        #endregion

        #region Coroutines
        private IEnumerator transferRutine(bool toGame)
        {
            MainMenuEvents.fireMenuQuiting();
            // Gives OnMenuQuiting listeners one second before the scene changes or the application
            // quits.
            yield return new WaitForSeconds(1.0f);
            if(toGame)
                SceneManager.LoadScene(Const.LEVEL_SELECTION_SCENE_INDEX);
            else
                Application.Quit();
        }
        #endregion
    }
}
