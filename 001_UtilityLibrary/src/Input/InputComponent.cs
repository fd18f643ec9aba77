using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace UtilityLibrary.Input
{
	/// <summary>
	/// 4つのゲームパッドの状態を毎フレーム読むコンポーネント
	/// </summary>
	public class InputComponent : GameComponent
	{
		/// <summary>
		/// ゲームパッドの状態（キー 0～3 が PlayerIndex の One～Four）
		/// </summary>
		/// <remarks>The states are made once and updated in place, so a reference stays current.</remarks>
		public Dictionary<byte, VirtualPadState> VirtualPadStates { get; private set; }

		public InputComponent(Game game)
			: base(game)
		{
			VirtualPadStates = new Dictionary<byte, VirtualPadState>();
			for (byte index = 0; index < 4; index++) {
				VirtualPadStates.Add(index, new VirtualPadState());
			}
		}
		public override void Update(GameTime gameTime)
		{
			foreach (KeyValuePair<byte, VirtualPadState> pair in VirtualPadStates) {
				pair.Value.Update(GamePad.GetState((PlayerIndex)pair.Key), gameTime.ElapsedGameTime);
			}

			base.Update(gameTime);
		}
	}
}
