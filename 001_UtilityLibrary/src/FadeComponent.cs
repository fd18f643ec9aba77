/*
 * Draws a full-screen rectangle in one color whose alpha follows a timed fade, run as a small
 * state machine. FadeInStart or FadeOutStart sets the mode, the total and remaining time, and the
 * color. Update counts the remaining time down and moves FadeIn to FadeInEnd, or FadeOut to
 * FadeOutEnd, when it reaches zero. Draw turns the mode and remaining time into an alpha.
 * LoadContent must run before Draw, since it creates the sprite batch and the 1x1 white texture
 * that gets tinted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace UtilityLibrary
{
	public class FadeComponent : DrawableGameComponent
	{
		private SpriteBatch spriteBatch;
		private Texture2D colorTexture;
		
		private enum Mode
		{
			Wait,
			FadeIn,
			FadeInEnd,
			FadeOut,
			FadeOutEnd,
		}
		/// <summary>
		/// Starts at Wait; IsFade stays true in both end states until FadeEnd moves FadeInEnd back
		/// to Wait or a new fade starts.
		/// </summary>
		private Mode mode;
		private TimeSpan totalTime;
		private TimeSpan restTime;
		private Color fadeColor;
		
		/// <summary>
		/// フェード中であるか？
		/// </summary>
		public bool IsFade { get { return mode != Mode.Wait; } }
		/// <summary>
		/// フェードインが終わっている？
		/// </summary>
		public bool IsFadeInEnd { get { return mode == Mode.FadeInEnd; } }
		/// <summary>
		/// フェードアウトが終わっている？
		/// </summary>
		public bool IsFadeOutEnd { get { return mode == Mode.FadeOutEnd; } }
		
		
		public FadeComponent(Game game)
			: base(game)
		{
		}
		public override void Initialize()
		{
			base.Initialize();
		}
		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			
			// A single white texel stretched over the scissor rectangle and tinted with the fade
			// color gives a solid overlay.
			colorTexture = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
			colorTexture.SetData(new[] { Color.White });
			
			base.LoadContent();
		}
		public override void Update(GameTime gameTime)
		{
			switch (mode) {
				case Mode.FadeIn:
				case Mode.FadeOut:
					restTime -= gameTime.ElapsedGameTime;
					
					// The remaining time is clamped so it never goes below zero once the last
					// frame overshoots.
					if (restTime <= TimeSpan.Zero) {
						restTime = TimeSpan.Zero;
						
						if (mode == Mode.FadeIn) {
							mode = Mode.FadeInEnd;
						}
						else {
							mode = Mode.FadeOutEnd;
						}
					}
					
					break;
			}
			
			base.Update(gameTime);
		}
		public override void Draw(GameTime gameTime)
		{
			byte alpha;
			switch (mode) {
				case Mode.FadeIn:
					// Alpha falls from 255 to 0 as restTime runs down; e.g. 250 ms left of 1000 ms
					// gives 250*255/1000 = 63. A zero total time has nothing left to show.
					alpha = (byte)(totalTime > TimeSpan.Zero ? restTime.Ticks * byte.MaxValue / totalTime.Ticks : 0x00);
					break;
				case Mode.FadeOut:
					// Alpha rises with elapsed time; 750 ms elapsed of 1000 ms gives 750*255/1000
					// = 191. A zero total time covers the screen at once.
					alpha = (byte)(totalTime > TimeSpan.Zero ? (totalTime.Ticks - restTime.Ticks) * byte.MaxValue / totalTime.Ticks : byte.MaxValue);
					break;
				// After a fade-out the screen stays fully covered until a new fade starts;
				// FadeInEnd and Wait draw nothing.
				case Mode.FadeOutEnd:
					alpha = byte.MaxValue;
					break;
				default:
					alpha = 0x00;
					break;
			}
			
			if (alpha > 0x00) {
				spriteBatch.Begin();
				
				spriteBatch.Draw(colorTexture, spriteBatch.GraphicsDevice.ScissorRectangle, new Color(fadeColor, alpha));

				spriteBatch.End();
			}
			
			base.Draw(gameTime);
		}
		
		private void FadeStart(bool fadeIn, TimeSpan time, Color color)
		{
			if (fadeIn) {
				mode = Mode.FadeIn;
			}
			else {
				mode = Mode.FadeOut;
			}
			
			// Both times start equal, so Draw's ratio begins at the full start value of the fade.
			totalTime = restTime = time;
			fadeColor = color;
		}
		/// <summary>
		/// フェードインを開始する
		/// </summary>
		public void FadeInStart(TimeSpan time, Color color)
		{
			FadeStart(true, time, color);
		}
		/// <summary>
		/// フェードアウトを開始する
		/// </summary>
		public void FadeOutStart(TimeSpan time, Color color)
		{
			FadeStart(false, time, color);
		}
		/// <summary>
		/// フェードを終了する
		/// </summary>
		public void FadeEnd()
		{
			// Steps one stage: an active fade jumps to its end state, a finished fade-in returns
			// to Wait, and a finished fade-out stays covered.
			switch (mode) {
				case Mode.FadeIn:
					mode = Mode.FadeInEnd;
					break;
				case Mode.FadeInEnd:
					mode = Mode.Wait;
					break;
				case Mode.FadeOut:
					mode = Mode.FadeOutEnd;
					break;
				case Mode.FadeOutEnd:
					break;
			}
		}
	}
}
