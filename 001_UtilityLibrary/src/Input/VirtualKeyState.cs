/*
 * Names the four states a game key can be in: free, pushed, pressed or released.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace UtilityLibrary.Input
{
	/// <summary>
	/// ゲームのキーの状態を表します。
	/// </summary>
	public enum VirtualKeyState
	{
		Free = 0, Push = 1, Press = 3, Release = 2
	}
}
