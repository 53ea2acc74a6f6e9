/*
 * Defines three item kinds, numbered 0 for HAMMER through 2 for CAN.
 */
namespace Picross
{
	public enum Item
	{
		HAMMER,
		BOMB,
		CAN,
	}
}
