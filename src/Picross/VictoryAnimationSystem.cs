/*
 * Plays the victory screen. After initialization it fades in the victory panel and flies in a
 * thumbnail sprite for each of the first 100 levels. The sprites sit on a 12 by 9 grid filled from
 * the top row down. Each icon grows from zero scale while moving to its cell with a staggered
 * delay, and a spawn sound is timed to match.
 */
using UnityEngine;

namespace Picross
{
	public class VictoryAnimationSystem : BaseSystem
	{
		private const float ANIMATION_TIME = 2.0f;
		private const float SPAWN_DELAY= 0.05f;
		private const float DISPLACEMENT_X = 1.6f;
		private const float DISPLACEMENT_Y = 1.22f;

		[SerializeField]
		private AudioClip spawnSound;
		[SerializeField]
		private Transform actorsFolder;
		[SerializeField]
		private GameObject victoryPanel;

		protected override void postInitialize()
		{
			PanelAnimationSystem.ShowPanel(victoryPanel, 1.0f);

			var roster = GetComponent<LevelRosterSystem>();
			int index = 0;

			// The grid has 108 cells but spawning stops at index 100, so on the bottom row (y = 0)
			// only x = 0 to 3 get icons.
			for (int y = 8; y >= 0; y--)
			{
				for (int x = 0; x < 12; x++)
				{
					if (index < 100)
					{
						spawnLevelIcon(x, y, index, roster.getLevelName(index));
					}
					index++;
				}
			}
		}

		private void spawnLevelIcon(int x, int y, int index, string level)
		{
			var sprite = Resources.Load<Sprite>("Thumbnails/" + level);

			var icon = new GameObject();
			icon.transform.localScale = Vector3.zero;
			icon.transform.SetParent(actorsFolder);

			var renderer = icon.AddComponent<SpriteRenderer>();
			renderer.sprite = sprite;

			var screenPosition = new Vector3();
			// Maps the cell to viewport coordinates; for example x = 6, y = 8 gives (0.5, 0.889)
			// before the fixed world offsets are added.
			screenPosition.x = (x / 12.0f);
			screenPosition.y = (y / 9.0f);
			screenPosition.z = 0.0f;

			var worldPosition = Camera.main.ViewportToWorldPoint(screenPosition);
			worldPosition.x += DISPLACEMENT_X;
			worldPosition.y += DISPLACEMENT_Y;
			worldPosition.z = 0;

			LeanTween.scale(icon, new Vector3(12.0f, 12.0f, 12.0f), ANIMATION_TIME)
				.setDelay(index * SPAWN_DELAY).setEase(LeanTweenType.easeOutBack);

			LeanTween.move(icon, worldPosition, ANIMATION_TIME)
				.setDelay(index * SPAWN_DELAY).setEase(LeanTweenType.easeOutBack);

			AudioSystem.PlayEffectDelayed(spawnSound, 1.0f, index * SPAWN_DELAY);
		}
	}
}
