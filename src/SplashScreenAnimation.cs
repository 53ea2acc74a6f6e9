/*
 * Runs the splash screen: it sets LeanTween's capacity to 2000 tweens, fades the logo in over 1.5
 * seconds and loads the main menu after 2 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreenAnimation : MonoBehaviour
{
	[SerializeField]
	private GameObject logo;

	void Start()
	{
		LeanTween.init(2000);
		LeanTween.alpha(logo, 1.0f, 1.5f);
		StartCoroutine(loadMenuRutine());
	}

	private IEnumerator loadMenuRutine()
	{
		yield return new WaitForSeconds(2.0f);
		SceneManager.LoadScene(Const.MAIN_MENU_INDEX);
	}
}
