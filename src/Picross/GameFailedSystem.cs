/*
 * Shows the failure panel when OnLevelFailed fires, with a sound and a half-second fade of its
 * CanvasGroup to full alpha, and offers two button handlers. Return goes to the main menu and
 * restart loads the play scene. Both fire OnLevelQuiting and wait one second before the load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross
{
    public class GameFailedSystem : BaseSystem
    {
        [SerializeField]
        private GameObject failedPanel;

        [SerializeField]
        private AudioClip failedClip;

        protected override void initialize()
        {
            // Hidden at start, so the panel appears only when a failure triggers showPanel.
            failedPanel.SetActive(false);
            GameEvents.OnLevelFailed += showPanel;
        }

        protected override void destructor()
        {
            GameEvents.OnLevelFailed -= showPanel;
        }

        private void showPanel()
        {
            AudioSystem.PlayEffect(failedClip, 1f);
            failedPanel.SetActive(true);
            LeanTween.alphaCanvas(failedPanel.GetComponent<CanvasGroup>(), 1, 0.5f);
        }

        public void onReturn()
        {
            StartCoroutine(levelSwitchCoroutine(Const.MAIN_MENU_INDEX));
        }

        public void onRestart()
        {
            StartCoroutine(levelSwitchCoroutine(Const.PLAY_SCENE_INDEX));
        }

        private IEnumerator levelSwitchCoroutine(int scene)
        {
            GameEvents.fireLevelQuiting();
            yield return new WaitForSeconds(1f);
            SceneManager.LoadScene(scene);
        }
    }
}
