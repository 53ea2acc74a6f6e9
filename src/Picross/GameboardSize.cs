namespace Picross
{
    /// <summary>
    /// The board size under the names the puzzle systems use; Const holds the numbers.
    /// </summary>
    public class GameboardSize
    {
        public const int WIDTH = Const.BOARD_WIDTH;
        public const int HEIGHT = Const.BOARD_HEIGHT;
    }

    public class SystemSettings
    {
        public const int GAMEBOARD_COLUMN_COUNT = Const.BOARD_WIDTH;
        public const int GAMEBOARD_ROW_COUNT = Const.BOARD_HEIGHT;
    }
}
