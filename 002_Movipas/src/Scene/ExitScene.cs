/*
 * Scene that ends the game: its controller update calls Game.Exit, and until the game closes each
 * draw just clears the screen to black.
 */
namespace Movipas.Scene
{
	using Microsoft.Xna.Framework;
	using UtilityLibrary;
	using UtilityLibrary.Input;
	using Microsoft.Xna.Framework.Graphics;

	public class ExitScene : SceneComponent
	{
		public ExitScene(Game game): base(game) { }

		protected override void UpdateController(GameTime gameTime)
		{
			this.Game.Exit();
		}
	
		public override void Draw(GameTime gameTime)
		{
			this.SpriteBatch.GraphicsDevice.Clear(Color.Black);
			base.Draw(gameTime);
		}
	}
}
