/*
 * Shows a three-page manual: a labelled stage screenshot, a game-over screenshot, and a controller
 * explanation over a darkened stage. Left and right on the d-pad or left stick step through the
 * pages, and Start, A or B returns to the title scene. Setting Page rewrites the page indicator.
 * Each Draw picks one page drawer inside a single SpriteBatch Begin/End pair and then draws the
 * indicator.
 */
namespace Movipas.Scene
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using UtilityLibrary;
	using UtilityLibrary.Input;

	public class ManualScene : SceneComponent
	{
		const int PageInfoY = 600;

		/// <summary>
		/// Start and Stage share 0, so GameOver is 1, Controller is 2 and Count is 3, the number of
		/// pages. Start stands for the first page in the bounds check and in Draw.
		/// </summary>
		private enum ManualPage
		{
			Start = 0,
			Stage = 0,
			GameOver,
			Controller,

			Count
		}


		Texture2D colorTexture;
		Texture2D stageTexture;
		Texture2D gameOverTexture;
		ManualPage page;
		ManualPage Page
		{
			get { return this.page; }
			set
			{
				this.page = value;
				// Overwrites only the first character of the "0/3" text, so page 0 shows 1/3 and
				// Controller (2) shows 3/3.
				this.pageText.Text[0] = ((char)('1' + (int)this.page));
			}
		}
		TextData pageText;
		/// <summary>
		/// Sized Count + 1, which gives four slots for the four stage labels set in LoadContent.
		/// DrawStage draws every slot, so each one must be filled.
		/// </summary>
		TextData[] manualTexts = new TextData[(int)ManualPage.Count + 1];
		ControllerExplanation controller = new ControllerExplanation();

		public ManualScene(Game game) : base(game) { }

		public override void Initialize()
		{
			this.pageText = new TextData(
					new Vector2(0.0f, PageInfoY),
					Util.LargeFont,
					string.Format("0/{0}", (int)ManualPage.Count),
					Color.White);
			this.pageText.SetLocation(TextData.PositionType.HCenter);
			
			// Set after pageText is created, because the Page setter writes into that text.
			this.Page = ManualPage.Start;
			base.Initialize();
		}
	
		protected override void LoadContent()
		{
			// A single white pixel, stretched and tinted to draw the shadow overlays and the label
			// lines.
			this.colorTexture = new Texture2D(this.Game.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
			this.colorTexture.SetData<Color>(new Color[] { Color.White });
			this.stageTexture = this.Game.Content.Load<Texture2D>("Manual/Stage");
			this.gameOverTexture = this.Game.Content.Load<Texture2D>("Manual/GameOver");
			// Half the height of a space in the medium font. It is subtracted from each label's y,
			// which shifts the text up by half a line.
			float margin = Util.MediumFont.MeasureString(" ").Y / 2.0f;
			this.manualTexts[0] = new TextData(
					new Vector2(640.0f +  76.0f, 100.0f - margin),
					Util.MediumFont,
					"DEAD LINE",
					Color.White
					);
			this.manualTexts[1] = new TextData(
					new Vector2(496.0f + 136.0f, 451.0f - margin),
					Util.MediumFont,
					"CURSOR",
					Color.White
					);
			this.manualTexts[2] = new TextData(
					new Vector2(368.0f + 136.0f, 307.0f - margin),
					Util.MediumFont,
					"SELECT PIECE",
					Color.White
					);
			this.manualTexts[3] = new TextData(
					Util.MediumFont,
					"SPEED LEVEL",
					Color.White
					);
			this.manualTexts[3].SetLocation(
					new Rectangle(
						0,
						500 + 64 - (int)margin,
						1004,
						0),
					TextData.PositionType.Left | TextData.PositionType.HCenter | TextData.PositionType.Top
					);

			this.controller.LoadContent(this.Game);

			base.LoadContent();
		}

		protected override void UpdateController(GameTime gameTime)
		{
			VirtualPadState state = Util.CurrentPadState;
			var dPad = state.DPad;
			var thumbSticks = state.ThumbSticks.Left;
			string sound = string.Empty;

			// The else-if chain handles one input per update, so at most one sound plays.
			if (dPad.Left.Repeat || thumbSticks.Left.Repeat)
			{
				if (this.Page != ManualPage.Start)
				{
					this.Page--;
					sound = CueName.CursorMenuSE;
				}
			}
			else if (dPad.Right.Repeat || thumbSticks.Right.Repeat)
			{
				// Count - 1 is Controller, the last page, so paging stops at both ends without
				// wrapping.
				if (this.Page != ManualPage.Count - 1)
				{
					this.Page++;
					sound = CueName.CursorMenuSE;
				}
			}
			else if (state.Buttons.Start.Repeat || state.Buttons.A.Repeat || state.Buttons.B.Repeat)
			{
				Util.SceneController.NextScene = new TitleScene(this.Game);
				sound = CueName.MenuSelectSE;
			}
			// Sound stays empty when nothing changed, including presses at the first or last page.
			if (sound != string.Empty)
			{
				Util.SoundComponent.PlaySoundEffect(sound);
			}
		}


		private void DrawStage()
		{
			this.SpriteBatch.Draw(this.stageTexture, Vector2.Zero, Color.White);
			// shadow
			this.SpriteBatch.Draw(
					this.colorTexture,
					new Rectangle(0, 0, Util.Graphics.PreferredBackBufferWidth, Util.Graphics.PreferredBackBufferHeight),
					new Color(Color.Black, 96)
					);
			// DEAD LINE
			Util.DrawLine(this.SpriteBatch, this.colorTexture, new Point(640, 100 + 40), 330);
			// CURSOR
			Util.DrawLine(this.SpriteBatch, this.colorTexture, new Point(480 + 91, 451 + 57), 315);
			// SELECT PIECE
			Util.DrawLine(this.SpriteBatch, this.colorTexture, new Point(443, 307 + 57), 315);
			// SPEED LEVEL
			Util.DrawLine(this.SpriteBatch, this.colorTexture, new Point(1060, 500 + 64 + 64), 230);

			foreach (var text in this.manualTexts)
			{
				text.Draw(this.SpriteBatch);
			}
		}

		private void DrawGameOver()
		{
			this.SpriteBatch.Draw(this.gameOverTexture, Vector2.Zero, Color.White);
		}

		private void DrawController()
		{
			this.SpriteBatch.Draw(this.stageTexture, Vector2.Zero, Color.White);
			// Alpha 192 darkens the stage screenshot more than the 96 used in DrawStage, so the
			// controller explanation stays readable over it.
			this.SpriteBatch.Draw(
					this.colorTexture,
					new Rectangle(0, 0, Util.Graphics.PreferredBackBufferWidth, Util.Graphics.PreferredBackBufferHeight),
					new Color(Color.Black, 192)
					);
			this.controller.Draw(this.SpriteBatch);
		}

		public override void Draw(GameTime gameTime)
		{
			this.SpriteBatch.Begin();

			switch (this.Page)
			{
				case ManualPage.Start:
					DrawStage();
					break;
				case ManualPage.GameOver:
					DrawGameOver();
					break;
				case ManualPage.Controller:
					DrawController();
					break;
			}
			this.pageText.Draw(this.SpriteBatch);

			this.SpriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
