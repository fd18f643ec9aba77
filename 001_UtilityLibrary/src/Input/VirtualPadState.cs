using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace UtilityLibrary.Input
{
	/// <summary>
	/// ゲームのキー1つの状態を表します。
	/// </summary>
	public class VirtualKey
	{
		/// <summary>
		/// Held this long after the push, the key repeats for the first time.
		/// </summary>
		public static readonly TimeSpan RepeatDelay = TimeSpan.FromMilliseconds(500);
		/// <summary>
		/// After the first repeat, the held key repeats at this interval.
		/// </summary>
		public static readonly TimeSpan RepeatInterval = TimeSpan.FromMilliseconds(100);

		private TimeSpan repeatTime;

		/// <summary>
		/// キーの状態
		/// </summary>
		public VirtualKeyState State { get; private set; }
		/// <summary>
		/// 押した瞬間か、押し続けてリピートした瞬間か
		/// </summary>
		public bool Repeat { get; private set; }

		/// <summary>
		/// 更新する
		/// </summary>
		/// <param name="down">今押されているか</param>
		/// <param name="elapsed">前回の更新からの時間</param>
		public void Update(bool down, TimeSpan elapsed)
		{
			// The old bit 0 moves to bit 1, and bit 0 takes the new state.
			State = (VirtualKeyState)((((int)State << 1) & 2) | (down ? 1 : 0));
			switch (State) {
				case VirtualKeyState.Push:
					Repeat = true;
					repeatTime = RepeatDelay;
					break;
				case VirtualKeyState.Press:
					repeatTime -= elapsed;
					Repeat = repeatTime <= TimeSpan.Zero;
					if (Repeat) {
						repeatTime += RepeatInterval;
					}
					break;
				default:
					Repeat = false;
					break;
			}
		}
	}

	/// <summary>
	/// 上下左右の4方向のキー
	/// </summary>
	public class VirtualDirection
	{
		public VirtualKey Up { get; } = new VirtualKey();
		public VirtualKey Down { get; } = new VirtualKey();
		public VirtualKey Left { get; } = new VirtualKey();
		public VirtualKey Right { get; } = new VirtualKey();
	}

	/// <summary>
	/// ボタン
	/// </summary>
	public class VirtualButtons
	{
		public VirtualKey A { get; } = new VirtualKey();
		public VirtualKey B { get; } = new VirtualKey();
		public VirtualKey X { get; } = new VirtualKey();
		public VirtualKey Y { get; } = new VirtualKey();
		public VirtualKey Start { get; } = new VirtualKey();
	}

	/// <summary>
	/// スティック
	/// </summary>
	public class VirtualThumbSticks
	{
		/// <summary>
		/// 左スティックを4方向のキーとして読んだもの
		/// </summary>
		public VirtualDirection Left { get; } = new VirtualDirection();
	}

	/// <summary>
	/// ゲームパッド1つの状態を表します。
	/// </summary>
	public class VirtualPadState
	{
		/// <summary>
		/// The stick counts as pushed in a direction once it is tilted past this much (0 to 1).
		/// </summary>
		public const float StickThreshold = 0.5f;

		/// <summary>
		/// 接続されているか
		/// </summary>
		public bool IsConnected { get; private set; }
		public VirtualButtons Buttons { get; } = new VirtualButtons();
		public VirtualDirection DPad { get; } = new VirtualDirection();
		public VirtualThumbSticks ThumbSticks { get; } = new VirtualThumbSticks();

		/// <summary>
		/// ゲームパッドの状態から更新する
		/// </summary>
		public void Update(GamePadState state, TimeSpan elapsed)
		{
			IsConnected = state.IsConnected;
			Buttons.A.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A), elapsed);
			Buttons.B.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.B), elapsed);
			Buttons.X.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.X), elapsed);
			Buttons.Y.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Y), elapsed);
			Buttons.Start.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.Start), elapsed);
			DPad.Up.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadUp), elapsed);
			DPad.Down.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadDown), elapsed);
			DPad.Left.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadLeft), elapsed);
			DPad.Right.Update(state.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.DPadRight), elapsed);
			// The stick's Y axis points up.
			Vector2 stick = state.ThumbSticks.Left;
			ThumbSticks.Left.Up.Update(stick.Y > StickThreshold, elapsed);
			ThumbSticks.Left.Down.Update(stick.Y < -StickThreshold, elapsed);
			ThumbSticks.Left.Left.Update(stick.X < -StickThreshold, elapsed);
			ThumbSticks.Left.Right.Update(stick.X > StickThreshold, elapsed);
		}
	}
}
