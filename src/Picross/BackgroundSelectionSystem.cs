using UnityEngine;
using UnityEngine.SceneManagement;

namespace Picross{
	public class BackgroundSelectionSystem : BaseSystem{
		[SerializeField]
		private SpriteRenderer background;

		protected override void postInitialize(){
			LevelRosterSystem roster = GetComponent<LevelRosterSystem>();
			int level = PlayerPrefs.GetInt(Const.LEVEL_TO_LOAD_PREF);
			// Five levels per chapter, so level 12 uses chapter 2's background.
			int levelChapter = level / 5;

			background.sprite = roster.getChapterBackground(levelChapter);
		}
	}
}
