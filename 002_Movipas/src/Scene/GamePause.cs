/*
 * Pause overlay drawn over a running game: it dims the screen and shows the controller diagram, a
 * "PAUSE" heading and a two-item menu. All graphics are built in the constructor, so Initialize
 * and Dispose have nothing to do. Update moves the cursor with Up/Down and returns false when
 * Start or A is pressed. ExitMenu then reports whether GO TO TITLE was the highlighted item. Draw
 * uses the overlay's own sprite batch and wraps every element in one Begin/End pair.
 */
namespace Movipas.Scene
{
    using UtilityLibrary;

    /// <summary>
    /// ゲームパウズクラス
    /// </summary>
    public class GamePause : PauseData
    {
        #region メニュータイプ列挙型
        /// <summary>
        /// メニュータイプ列挙型
        /// </summary>
        private enum MenuType
        {
            /// <summary>
            /// ゲームに戻る
            /// </summary>
            ReturnGame,

            /// <summary>
            /// タイトルに戻る
            /// </summary>
            GoToMenu,

            /// <summary>
            /// カウント
            /// </summary>
            Count
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 終了フラグ
        /// </summary>
        public bool ExitMenu
        {
            // True only while GO TO TITLE is highlighted. Setting it moves the cursor: true
            // selects GO TO TITLE and false selects RETURN TO GAME.
            get { return this.selectMenu == MenuType.GoToMenu; }
            set { this.selectMenu = value ? MenuType.GoToMenu : MenuType.ReturnGame; }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// メニュー開始位置
        /// </summary>
        private const int MenuTop = 512;

        /// <summary>
        /// メニュー間隔
        /// </summary>
        private const int MenuHeight = 32;

        /// <summary>
        /// スプライトバッチ
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch;

        /// <summary>
        /// 操作説明
        /// </summary>
        private ControllerExplanation controller = new ControllerExplanation();

        /// <summary>
        /// 単色テクスチャー
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D colorTexture;

        /// <summary>
        /// ゲームpause文字列
        /// </summary>
        private TextData pauseText;

        /// <summary>
        /// メニュー文字列
        /// </summary>
        private TextData[] menuTexts = new TextData[(int)MenuType.Count];

        /// <summary>
        /// 選択メニュー
        /// </summary>
        private MenuType selectMenu;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game"></param>
        public GamePause(Microsoft.Xna.Framework.Game game)
        {
            // The overlay draws through this batch of its own rather than through any scene's
            // batch.
            this.spriteBatch =
                new Microsoft.Xna.Framework.Graphics.SpriteBatch(game.GraphicsDevice);

            // A 1×1 white texture that Draw stretches over the whole back buffer and tints to
            // translucent black.
            this.colorTexture = new Microsoft.Xna.Framework.Graphics.Texture2D(
                                game.GraphicsDevice,
                                1,
                                1,
                                1,
                                Microsoft.Xna.Framework.Graphics.TextureUsage.None,
                                Microsoft.Xna.Framework.Graphics.SurfaceFormat.Color);
            this.colorTexture.SetData(new Microsoft.Xna.Framework.Graphics.Color[] 
                { Microsoft.Xna.Framework.Graphics.Color.White });

            this.pauseText = new TextData(Util.LargeFont, "PAUSE", Microsoft.Xna.Framework.Graphics.Color.White);
            // The heading is centred across the full width with its top at 128. The rectangle's
            // height is unused because only Top is chosen for the vertical axis.
            this.pauseText.SetLocation(
                new Microsoft.Xna.Framework.Rectangle(0,
                                                      128,
                                                      Util.Graphics.PreferredBackBufferWidth,
                                                      Util.Graphics.PreferredBackBufferHeight - 128),
                      TextData.PositionType.HCenter |
                      TextData.PositionType.Top);

            // The two items sit MenuHeight apart, at Y 512 and 544.
            int localTop = MenuTop;
            this.menuTexts[(int)MenuType.ReturnGame] =
                new TextData(
                    new Microsoft.Xna.Framework.Vector2(0, localTop),
                    Util.MediumFont,
                    "RETURN TO GAME",
                    Microsoft.Xna.Framework.Graphics.Color.White);
            this.menuTexts[(int)MenuType.GoToMenu] =
                new TextData(
                    new Microsoft.Xna.Framework.Vector2(0, localTop + MenuHeight),
                    Util.MediumFont,
                    "GO TO TITLE",
                    Microsoft.Xna.Framework.Graphics.Color.White);

            // With only HCenter set, SetLocation centres X over the back buffer and keeps the Y
            // given to the constructor.
            this.menuTexts[(int)MenuType.ReturnGame].SetLocation(
                TextData.PositionType.HCenter);
            this.menuTexts[(int)MenuType.GoToMenu].SetLocation(
                TextData.PositionType.HCenter);

            // The diagram loads its texture and captions here, so they exist before the first
            // Draw.
            this.controller.LoadContent(game);
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
        }
        #endregion

        #region 開放処理
        /// <summary>
        /// 開放処理
        /// </summary>
        public override void Dispose()
        {
        }
        #endregion

        #region PAUSE処理
        /// <summary>
        /// PAUSE状態かどうかの取得
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        /// <param name="padState">コントローラ状態</param>
        /// <returns>PAUSE状態かどうか</returns>
        public override bool Update(Microsoft.Xna.Framework.GameTime gameTime,
                                    UtilityLibrary.Input.VirtualPadState padState)
        {
            // Start or A confirms the highlighted item. A select sound plays and false is
            // returned, which by the method's summary means the pause is over. The cursor does not
            // move on that frame.
            if (padState.Buttons.Start.Repeat ||
                padState.Buttons.A.Repeat)
            {
                Util.SoundComponent.PlaySoundEffect(CueName.MenuSelectSE);
                return false;
            }

            if (padState.DPad.Up.Repeat ||
                padState.ThumbSticks.Left.Up.Repeat)
            {
                // Count is added before the modulo so the index never goes negative, which lets Up
                // wrap: from ReturnGame (0), (0 − 1 + 2) % 2 = 1 gives GoToMenu.
                this.selectMenu =
                    (MenuType)(((int)this.selectMenu - 1 + (int)MenuType.Count) %
                               (int)MenuType.Count);

                Util.SoundComponent.PlaySoundEffect(CueName.CursorMenuSE);
            }
            else if (padState.DPad.Down.Repeat ||
                     padState.ThumbSticks.Left.Down.Repeat)
            {
                // Down wraps the other way: from GoToMenu (1), (1 + 1) % 2 = 0 gives ReturnGame.
                // Because of the else, Up wins when both directions repeat in the same frame.
                this.selectMenu =
                    (MenuType)(((int)this.selectMenu + 1) %
                               (int)MenuType.Count);

                Util.SoundComponent.PlaySoundEffect(CueName.CursorMenuSE);
            }
            this.selectMenu = (MenuType)((int)this.selectMenu % (int)MenuType.Count);

            // Any frame without a confirm returns true and keeps the pause active, whether or not
            // the cursor moved.
            return true;
        }
        #endregion

        #region 描画処理
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            this.spriteBatch.Begin();
            // Stretches the white texel over the full back buffer in black at alpha 192 of 255.
            // This darkens the paused game while leaving it visible.
            this.spriteBatch.Draw(
                this.colorTexture,
                new Microsoft.Xna.Framework.Rectangle(
                    0,
                    0,
                    Util.Graphics.PreferredBackBufferWidth,
                    Util.Graphics.PreferredBackBufferHeight),
                new Microsoft.Xna.Framework.Graphics.Color(
                    Microsoft.Xna.Framework.Graphics.Color.Black,
                    192));

            // Diagram first, then the heading and menu, so the text lands on top in draw order.
            this.controller.Draw(this.spriteBatch);
            this.pauseText.Draw(this.spriteBatch);
            for (int index = 0; index < (int)MenuType.Count; ++index)
            {
                TextData text = this.menuTexts[index];
                Microsoft.Xna.Framework.Graphics.Color color;
                // The highlighted item keeps its own colour (white), and every other item is drawn
                // gray.
                if (index == (int)this.selectMenu)
                {
                    color = text.Color;
                }
                else
                {
                    color = Microsoft.Xna.Framework.Graphics.Color.Gray;
                }

                text.Draw(this.spriteBatch, color);
            }
            this.spriteBatch.End();
        }
        #endregion
    }
}
