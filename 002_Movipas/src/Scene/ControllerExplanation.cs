/*
 * Draws the controller diagram and its three captions for the pause screen. LoadContent loads the
 * image, makes a 1×1 white texture for Util.DrawLine, and creates and places the captions once.
 * Draw only renders them, so LoadContent must run before the first Draw. Caption positions come
 * from the preferred back-buffer width at load time, while the line start points are fixed pixel
 * coordinates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Movipas.Scene
{
    public class ControllerExplanation
    {
        #region メンバ変数
        /// <summary>
        /// コントローラテクスチャー
        /// </summary>
        private Texture2D controllerTexture;

        /// <summary>
        /// マニュアル説明テキスト
        /// </summary>
        private TextData[] manualTexts = new TextData[3];

        /// <summary>
        /// 単色テクスチャー
        /// </summary>
        private Texture2D colorTexture;
        #endregion

        #region コンテンツの読込
        /// <summary>
        /// コンテンツの読込
        /// </summary>
        /// <param name="game"></param>
        public void LoadContent(
            Microsoft.Xna.Framework.Game game)
        {
            this.controllerTexture =
                game.Content.Load<Texture2D>("Pause/con_front_ortho");

            // A single white texel, handed to Util.DrawLine as the texture for each line.
            this.colorTexture = new Texture2D(
                                game.GraphicsDevice,
                                1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            this.colorTexture.SetData(new Color[] { Color.White });

            this.manualTexts[0] = new TextData(
                                       Util.MediumFont,
                                       "CURSOR",
                                       Microsoft.Xna.Framework.Graphics.Color.White);
            this.manualTexts[1] = new TextData(
                                       Util.MediumFont,
                                       "SELECT/CHANGE",
                                       Microsoft.Xna.Framework.Graphics.Color.White);
            this.manualTexts[2] = new TextData(
                                       Util.MediumFont,
                                       "CANCEL",
                                       Microsoft.Xna.Framework.Graphics.Color.White);
            // Left | HCenter has the same value as Right (1 | 2 = 3), so SetLocation right-aligns
            // this caption: its X becomes width/3 minus the measured text width, and its Y is 220.
            this.manualTexts[0].SetLocation(
                new Microsoft.Xna.Framework.Rectangle(
                    0, 220,
                    Util.Graphics.PreferredBackBufferWidth / 3,
                    0),
                TextData.PositionType.Left | TextData.PositionType.HCenter | TextData.PositionType.Top);
            // Only Left and Top are set, so the zero-size rectangle is harmless and the caption's
            // top-left corner is exactly (width·2/3 − 8, 400). With a 1280-pixel-wide buffer that
            // is (845, 400).
            this.manualTexts[1].SetLocation(
                new Microsoft.Xna.Framework.Rectangle(
                    Util.Graphics.PreferredBackBufferWidth * 2 / 3 - 8, 400,
                    0,
                    0),
                TextData.PositionType.Left | TextData.PositionType.Top);
            this.manualTexts[2].SetLocation(
                new Microsoft.Xna.Framework.Rectangle(
                    Util.Graphics.PreferredBackBufferWidth * 2 / 3 + 16, 240,
                    0,
                    0),
                TextData.PositionType.Left | TextData.PositionType.Top);
        }
        #endregion

        #region 描画
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Centred by offsetting half the unused width, with its top at Y 128; integer division
            // can leave it one pixel left of the true centre.
            spriteBatch.Draw(
                this.controllerTexture,
                new Vector2((Util.Graphics.PreferredBackBufferWidth - this.controllerTexture.Width) / 2, 128),
                Color.White);

            Util.DrawLine(
                spriteBatch,
                this.colorTexture,
                new Microsoft.Xna.Framework.Point(432, 256),
                45);
            Util.DrawLine(
                spriteBatch,
                this.colorTexture,
                new Microsoft.Xna.Framework.Point(788, 364),
                45);
            Util.DrawLine(
                spriteBatch,
                this.colorTexture,
                new Microsoft.Xna.Framework.Point(820, 320),
                315);
            // Captions are drawn after the diagram and lines, so they appear on top. The caller
            // must already have called Begin on the batch.
            foreach (TextData text in this.manualTexts)
            {
                text.Draw(spriteBatch);
            }
        }
        #endregion
    }
}
