/*
 * Shows the end-of-level panel when OnLevelCompleted fires and sends the player on to another
 * scene. showPanel plays a sound, loads the current profile from PlayerPrefs, advances its solved
 * count when this was the newest level, saves the profile and fades the panel in. onReturn and
 * onNext are button handlers. onNext bumps the stored level index, writes a fresh game id and
 * picks the victory, play or puzzle scene. Both go through levelSwitchCoroutine, so OnLevelQuiting
 * fires one second before the load.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Picross
{
    public class GameCompletedSystem : BaseSystem
    {
        /// <summary>
        /// Chooses the scene onNext loads for levels below the cap: the puzzle scene when set,
        /// otherwise the play scene.
        /// </summary>
        [SerializeField]
        private bool isPuzzle;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private GameObject completedPanel;

        [SerializeField]
        private AudioClip completedClip;

        protected override void initialize()
        {
            completedPanel.SetActive(false);
            GameEvents.OnLevelCompleted += showPanel;
        }

        protected override void destructor()
        {
            GameEvents.OnLevelCompleted -= showPanel;
        }

        private void showPanel()
        {
            AudioSystem.PlayEffect(completedClip, 1f);

            PlayerProfile profile = PlayerProfile.Load(PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF));
            int currentLevel = PlayerPrefs.GetInt(Const.LEVEL_TO_LOAD_PREF);
            string solutionName = GetComponent<SolutionImageSystem>().getSolutionName();

            // Only the frontier level advances progress. With solvedLevels 5, finishing level 5
            // stores 6, while replaying level 3 leaves it at 5.
            if (profile.solvedLevels == currentLevel)
            {
                profile.solvedLevels++;
            }

            profile.Save();
            titleText.text = "Great, You Completed <size=30><color=lime>"
                + solutionName + "</color></size>";

            completedPanel.SetActive(true);
            LeanTween.alphaCanvas(completedPanel.GetComponent<CanvasGroup>(), 1, 0.5f);
        }

        public void onReturn()
        {
            StartCoroutine(levelSwitchCoroutine(Const.MAIN_MENU_INDEX));
        }

        public void onNext()
        {
            // Load Next Level
            PlayerProfile profile = PlayerProfile.Load(PlayerPrefs.GetString(Const.CURRENT_PROFILE_PREF));
            int currentLevel = PlayerPrefs.GetInt(Const.LEVEL_TO_LOAD_PREF);

            PlayerPrefs.SetInt(Const.LEVEL_TO_LOAD_PREF, currentLevel + 1);
            PlayerPrefs.SetInt("editorTest", 0);
            string id = System.Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(Const.CURRENT_GAME_ID_PREF, id);

            // The check uses the new index, so finishing level 99 gives 100 and opens the victory
            // scene instead of another level.
            if ((currentLevel + 1) > 99)
            {
                StartCoroutine(levelSwitchCoroutine(Const.VICTORY_SCENE_INDEX));
            }
            else
            {
                if (!isPuzzle)
                {
                    StartCoroutine(levelSwitchCoroutine(Const.PLAY_SCENE_INDEX));
                }
                else
                {
                    StartCoroutine(levelSwitchCoroutine(Const.PUZZLE_SCENE_INDEX));
                }
            }
        }

        private IEnumerator levelSwitchCoroutine(int scene)
        {
            GameEvents.fireLevelQuiting();
            yield return new WaitForSeconds(1f);
            SceneManager.LoadScene(scene);
        }
    }
}
