/// <summary>
/// Shared constants: a 20 by 15 board size, a Resources folder prefix for images, string keys that
/// the audio and options systems pass to PlayerPrefs, and integer indices named for the game's
/// scenes.
/// </summary>
public class Const
{
	public const int BOARD_WIDTH = 20;
	public const int BOARD_HEIGHT = 15;

	public const string IMAGE_RESOURCE_PATH = "PicrossImages/";

	public const string GAME_STARTED = "gameStarted";
	public const string LEVEL_TO_LOAD_PREF = "levelToLoad";
	public const string CURRENT_PROFILE_PREF = "currentProfile";
	public const string CURRENT_GAME_ID_PREF = "currentGameId";

	public const string CURRENT_TRACK_PREF = "currentTrack";

	public const string CURRENT_MUSIC_INDEX_PREF = "currentMusicIndex";

	public const int MAIN_MENU_INDEX = 1;
	public const int EDITOR_SCENE_INDEX = 2;
	public const int PLAY_SCENE_INDEX = 3;
	public const int PUZZLE_SCENE_INDEX = 4;
	public const int LEVEL_SELECTION_SCENE_INDEX = 5;
	public const int VICTORY_SCENE_INDEX = 6;
}
