/*
 * Looks up chapter icons, chapter backgrounds and level names from the "LevelRoster" asset in
 * Resources. Whichever getter is called first loads the asset. Level names are the names of the
 * level icon sprites, with five icons per chapter.
 */
using UnityEngine;

namespace Picross
{
	public class LevelRosterSystem : BaseSystem
	{
		LevelRoster levels;

		public Sprite getChapterIcon(int chapter) {
			if (levels == null) {
				levels = Resources.Load<LevelRoster>("LevelRoster");
			}

			return levels.chapters[chapter].chapterIcon;
		}

		public Sprite getChapterBackground(int chapter) {
			if (levels == null) {
				levels = Resources.Load<LevelRoster>("LevelRoster");
			}

			return levels.chapters[chapter].chapterBackground;
		}

		public string getLevelName(int chapter, int level) {
			if (levels == null) {
				levels = Resources.Load<LevelRoster>("LevelRoster");
			}

			// Levels 0 to 4 map to the five icon fields; any other value returns an empty string.
			switch (level) {
				case 0:
					return levels.chapters[chapter].level1Icon.name;
				case 1:
					return levels.chapters[chapter].level2Icon.name;
				case 2:
					return levels.chapters[chapter].level3Icon.name;
				case 3:
					return levels.chapters[chapter].level4Icon.name;
				case 4:
					return levels.chapters[chapter].level5Icon.name;
			}

			return string.Empty;
		}

		public string getLevelName(int level) {
			if (levels == null) {
				levels = Resources.Load<LevelRoster>("LevelRoster");
			}

			int chapter = level / 5; //5 levels per chapter
			// Flat index: level 12 gives chapter 2 and slot 2, the third icon. A negative level
			// leaves a negative remainder and returns an empty string.
			switch (level % 5) {
				case 0:
					return levels.chapters[chapter].level1Icon.name;
				case 1:
					return levels.chapters[chapter].level2Icon.name;
				case 2:
					return levels.chapters[chapter].level3Icon.name;
				case 3:
					return levels.chapters[chapter].level4Icon.name;
				case 4:
					return levels.chapters[chapter].level5Icon.name;
			}

			return string.Empty;
		}
    }
}
