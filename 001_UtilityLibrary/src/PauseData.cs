using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLibrary.Input;

namespace UtilityLibrary
{
	/// <summary>
	/// Custom pause screen; Update returning false ends the pause, after which the owner calls
	/// Dispose, and Initialize is called again on the next pause.
	/// </summary>
	public abstract class PauseData
	{
		/// <summary>
		/// 初期化する
		/// </summary>
		public abstract void Initialize();
		/// <summary>
		/// 更新する
		/// </summary>
		/// <returns>ポーズ状態が継続する場合はtrue、解除される場合はfalse</returns>
		public abstract bool Update(GameTime gameTime, VirtualPadState padState);
		/// <summary>
		/// 描画する
		/// </summary>
		public abstract void Draw(GameTime gameTime);
		/// <summary>
		/// リソースを破棄する
		/// </summary>
		public abstract void Dispose();
	}
}
