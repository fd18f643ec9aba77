// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework.Input; the pads are not a device
// here. Pad one is connected and driven by the input commands that Game.Run reads; pads two to
// four report disconnected. A test may set a pad's state by its own call (GamePad.SetState).
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Input
{
	[System.Flags]
	public enum Buttons
	{
		DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
		A = 4096, B = 8192, X = 16384, Y = 32768,
	}

	public struct GamePadThumbSticks
	{
		public Vector2 Left { get; internal set; }
	}

	public struct GamePadState
	{
		private readonly Buttons buttons;

		/// <summary>
		/// A connected pad's state; default(GamePadState) is a disconnected pad.
		/// </summary>
		public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
		{
			IsConnected = true;
			ThumbSticks = new GamePadThumbSticks { Left = leftThumbStick };
			this.buttons = 0;
			foreach (Buttons button in buttons)
			{
				this.buttons |= button;
			}
		}
		public bool IsConnected { get; private set; }
		public GamePadThumbSticks ThumbSticks { get; private set; }
		public bool IsButtonDown(Buttons button) { return (buttons & button) == button; }
	}

	public static class GamePad
	{
		private static readonly GamePadState?[] states = new GamePadState?[4];
		internal static GamePadState Scripted;

		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			return states[(int)playerIndex] ?? (playerIndex == PlayerIndex.One ? Scripted : default(GamePadState));
		}

		/// <summary>
		/// Stand-in only: a test sets a pad's state by its own call; null hands the pad back.
		/// </summary>
		public static void SetState(PlayerIndex playerIndex, GamePadState? state)
		{
			states[(int)playerIndex] = state;
		}
	}
}
