/*
 * Asset, created from the Picross asset menu, that lists for each chapter its icon, its background
 * and the icons of its five levels.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "LevelRoster", menuName = "Picross/LevelRoster", order = 2)]
public class LevelRoster : ScriptableObject
{
    [System.Serializable]
    public class ChapterRoster
    {
        public Sprite chapterIcon;
        public Sprite chapterBackground;

        public Sprite level1Icon;
        public Sprite level2Icon;
        public Sprite level3Icon;
        public Sprite level4Icon;
        public Sprite level5Icon;
    }

    public List<ChapterRoster> chapters;
}
