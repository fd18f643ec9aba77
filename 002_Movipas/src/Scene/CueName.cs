/*
 * Holds sound cue names as constants, with BGM keys for background music and SE keys for sound
 * effects, so scenes can refer to cues by constant.
 */
namespace Movipas.Scene
{
	internal class CueName
	{
		public const string TitleBGM	= "Title";
		public const string MainBGM		= "Main";
		public const string PinchBGM	= "Pinch";
		public const string GameOverBGM	= "GameOver";
		public const string BGM			= "";

		public const string SelectSE		= "Select";
		public const string CursorGameSE	= "CursorGame";
		public const string ChangeSE		= "Change";
		public const string EraseSE			= "Erase";
		public const string ShiftUpSE		= "ShiftUp";
		public const string SpeedUpSE		= "SpeedUp";
		public const string MenuSelectSE	= "Erase";
		public const string CursorMenuSE	= "CursorMenu";
	}
}
