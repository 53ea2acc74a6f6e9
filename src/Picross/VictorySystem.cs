/*
 * Returns to the main menu from the victory screen: the return button fires the level-quitting
 * event, waits one second, then loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross
{
	public class VictorySystem : BaseSystem
	{
		public void onReturnCallback()
		{
			StartCoroutine(levelSwitchCoroutine(Const.MAIN_MENU_INDEX));
		}

		private IEnumerator levelSwitchCoroutine(int scene)
		{
			GameEvents.fireLevelQuiting();
			yield return new WaitForSeconds(1.0f);
			SceneManager.LoadScene(scene);
		}
	}
}
