/*
 * Handles the in-game control buttons and the Escape key. Restart reloads the puzzle or play scene
 * chosen by isPuzzle, and exit returns to the main menu. Options marks the game as not idle before
 * asking the menu to open. Scene changes fire OnLevelQuiting and wait one second before loading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross
{
    public class GameControlSystem : BaseSystem
    {
        [SerializeField]
        private bool isPuzzle;

        public void onRestartButtonDown()
        {
            if (isPuzzle)
            {
                StartCoroutine(levelSwitchCoroutine(Const.PUZZLE_SCENE_INDEX));
            }
            else
            {
                StartCoroutine(levelSwitchCoroutine(Const.PLAY_SCENE_INDEX));
            }
        }

        public void onOptionsButtonDown()
        {
            systems.setFlag(Systems.Flag.GAME_IS_IDLE, false);
            MainMenuEvents.fireOpenOptions();
        }

        public void onExitButtonDown()
        {
            StartCoroutine(levelSwitchCoroutine(Const.MAIN_MENU_INDEX));
        }

        private void Update()
        {
            // Polled every frame, but GetKeyDown is true only in the frame the key goes down, so
            // holding Escape fires the event once.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GameEvents.fireEscapePressed();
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
