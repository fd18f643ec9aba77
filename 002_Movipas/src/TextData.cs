/*
 * Text label that can place itself inside a rectangle and draw itself with an optional outline.
 * The constructors set font, text, colour, scale and outline. SetLocation measures the scaled text
 * and turns alignment flags into Location. Every Draw overload ends in the one that draws the
 * outline copies and then the text at Location plus an offset. Location is computed only when
 * SetLocation is called, so later changes to Text, Font or Scale keep the old position.
 */
namespace Movipas
{
    /// <summary>
    /// テキストデータクラス
    /// </summary>
    internal class TextData
    {
        #region 位置タイプ列挙型
        /// <summary>
        /// 位置タイプ
        /// </summary>
        [System.FlagsAttribute]
        public enum PositionType
        {
            /// <summary>
            /// 左
            /// </summary>
            Left = 1 << 0,

            /// <summary>
            /// 左右中心
            /// </summary>
            HCenter = 1 << 1,

            /// <summary>
            /// 最右
            /// </summary>
            Right = 3 << 0,

            /// <summary>
            /// 上
            /// </summary>
            Top = 1 << 4,

            /// <summary>
            /// 上下中心
            /// </summary>
            VCenter = 1 << 5,

            /// <summary>
            /// 最下
            /// </summary>
            Bottom = 3 << 4
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 描画位置
        /// </summary>
        public Microsoft.Xna.Framework.Vector2 Location
        {
            // Top-left corner of the drawn text. Draw adds its offset to it. It stays at
            // Vector2.Zero for constructors without a location until SetLocation runs.
            get;
            set;
        }

        /// <summary>
        /// フォント
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.SpriteFont Font
        {
            get;
            set;
        }

        /// <summary>
        /// テキスト
        /// </summary>
        public System.Text.StringBuilder Text
        {
            // A StringBuilder, which both MeasureString and DrawString accept directly, so the
            // text can be edited in place.
            get;
            set;
        }

        /// <summary>
        /// 色
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// スケール
        /// </summary>
        public float Scale
        {
            // Scales both the measured size in SetLocation and the drawn glyphs, so alignment
            // matches what is drawn.
            get;
            set;
        }

        /// <summary>
        /// 縁取りの厚さ
        /// </summary>
        public int FrameSize
        {
            // Outline offset in pixels; zero or less draws no outline.
            get;
            set;
        }

        /// <summary>
        /// 縁取りの色
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Color FrameColor
        {
            get;
            set;
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="font">フォント</param>
        /// <param name="text">テキスト</param>
        /// <param name="color">色</param>
        /// <param name="scale">スケール</param>
        /// <param name="frameSize">縁取りの厚さ</param>
        /// <param name="frameColor">縁取りの色</param>
        public TextData(Microsoft.Xna.Framework.Graphics.SpriteFont font,
                        string text,
                        Microsoft.Xna.Framework.Graphics.Color color,
                        float scale,
                        int frameSize,
                        Microsoft.Xna.Framework.Graphics.Color frameColor)
        {
            this.Font = font;
            // The string is wrapped in a new builder; a null text gives an empty builder.
            this.Text = new System.Text.StringBuilder(text);
            this.Color = color;
            this.Scale = scale;
            this.FrameSize = frameSize;
            this.FrameColor = frameColor;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location">描画位置</param>
        /// <param name="font">フォント</param>
        /// <param name="text">テキスト</param>
        /// <param name="color">色</param>
        /// <param name="scale">スケール</param>
        /// <param name="frameSize">縁取りの厚さ</param>
        /// <param name="frameColor">縁取りの色</param>
        public TextData(Microsoft.Xna.Framework.Vector2 location,
                        Microsoft.Xna.Framework.Graphics.SpriteFont font,
                        string text,
                        Microsoft.Xna.Framework.Graphics.Color color,
                        float scale,
                        int frameSize,
                        Microsoft.Xna.Framework.Graphics.Color frameColor)
            : this(
                font,
                text,
                color,
                scale,
                frameSize,
                frameColor)
        {
            // Set after the chained constructor, which leaves Location at Vector2.Zero.
            this.Location = location;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="font">フォント</param>
        /// <param name="text">テキスト</param>
        /// <param name="color">色</param>
        public TextData(Microsoft.Xna.Framework.Graphics.SpriteFont font,
                        string text,
                        Microsoft.Xna.Framework.Graphics.Color color)
            : this(
                font,
                text,
                color,
                1.0f,
                0,
                Microsoft.Xna.Framework.Graphics.Color.Black)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="location">描画位置</param>
        /// <param name="font">フォント</param>
        /// <param name="text">テキスト</param>
        /// <param name="color">色</param>
        public TextData(Microsoft.Xna.Framework.Vector2 location,
                        Microsoft.Xna.Framework.Graphics.SpriteFont font,
                        string text,
                        Microsoft.Xna.Framework.Graphics.Color color)
            : this(
                location,
                font,
                text,
                color,
                1.0f,
                0,
                Microsoft.Xna.Framework.Graphics.Color.Black)
        {
        }
        #endregion

        #region メソッド

        #region 引数  テキスト文字列の描画矩形
        /// <summary>
        /// 矩形設定
        /// </summary>
        /// <param name="rect">矩形領域</param>
        public void SetLocation(Microsoft.Xna.Framework.Rectangle rect,
                                PositionType position)
        {
            // Starts from the current Location, so an axis with no flag keeps its earlier
            // coordinate. This is how callers passing only HCenter keep the Y given to the
            // constructor.
            Microsoft.Xna.Framework.Vector2 location = this.Location;

            // Font must be set. A measured size of 200×30 at Scale 1.5 becomes 300×45.
            Microsoft.Xna.Framework.Vector2 size = this.Font.MeasureString(this.Text);
            size.X = size.X * this.Scale;
            size.Y = size.Y * this.Scale;
            // The low four bits hold the horizontal choice and the next four the vertical one.
            // Right (3) equals Left | HCenter and Bottom (0x30) equals Top | VCenter, so combining
            // both flags of one axis selects Right or Bottom. Any other value leaves that
            // coordinate unchanged.
            switch (position & (PositionType)0x0f)
            {
                case PositionType.Left:
                    location.X = rect.Left;
                    break;
                case PositionType.HCenter:
                    // Example: a rect at X 0, 1280 wide, and text 300 wide give X = (1280 − 300) /
                    // 2 = 490. Text wider than the rect gets an X left of rect.Left.
                    location.X = rect.Left + (rect.Width - size.X) / 2;
                    break;
                case PositionType.Right:
                    // The text's right end lines up with the rect's right edge.
                    location.X = rect.Left + rect.Width - size.X;
                    break;
            }

            switch (position & (PositionType)0xf0)
            {
                case PositionType.Top:
                    location.Y = rect.Top;
                    break;
                case PositionType.VCenter:
                    // Vertical centring works the same way; Bottom puts the text's lower edge on
                    // the rect's bottom edge.
                    location.Y = rect.Top + (rect.Height - size.Y) / 2;
                    break;
                case PositionType.Bottom:
                    location.Y = rect.Top + rect.Height - size.Y;
                    break;
            }

            this.Location = location;
        }
        #endregion

        /// <summary>
        /// 矩形設定
        /// </summary>
        /// <param name="position">テキスト文字列の描画場所</param>
        public void SetLocation(PositionType position)
        {
            // Aligns within the whole preferred back buffer, starting at (0, 0).
            this.SetLocation(
                new Microsoft.Xna.Framework.Rectangle(
                    0,
                    0,
                    Util.Graphics.PreferredBackBufferWidth,
                    Util.Graphics.PreferredBackBufferHeight),
                    position);
        }

        /// <summary>
        /// 文字列の描画
        /// </summary>
        /// <param name="spriteBatch">スプライトバッチ</param>
        /// <param name="location">位置</param>
        private void DrawText(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
                              Microsoft.Xna.Framework.Vector2 location,
                              Microsoft.Xna.Framework.Graphics.Color color)
        {
            // Draws at Location plus the offset, with no rotation, zero origin, the label's Scale
            // and depth 0. The batch must already be between Begin and End.
            spriteBatch.DrawString(this.Font,
                                   this.Text,
                                   this.Location + location,
                                   color,
                                   0f,
                                   Microsoft.Xna.Framework.Vector2.Zero,
                                   this.Scale,
                                   Microsoft.Xna.Framework.Graphics.SpriteEffects.None,
                                   0f);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="spriteBatch">スプライトバッチ</param>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
                         Microsoft.Xna.Framework.Vector2 location,
                         Microsoft.Xna.Framework.Graphics.Color color)
        {
            // The outline is drawn only when FrameSize is positive and FrameColor is not fully
            // transparent. Constructors without outline arguments pass 0 and black, so they draw
            // none.
            if (this.FrameSize > 0)
            {
                if (this.FrameColor.A != 0)
                {
                    // Four copies in FrameColor go at the diagonal offsets; for FrameSize 2 these
                    // are (−2,−2), (2,−2), (−2,2) and (2,2). The main text is drawn last so it
                    // covers their middle.
                    this.DrawText(spriteBatch,
                                  location + new Microsoft.Xna.Framework.Vector2(-this.FrameSize, -this.FrameSize),
                                  this.FrameColor);
                    this.DrawText(spriteBatch,
                                  location + new Microsoft.Xna.Framework.Vector2(this.FrameSize, -this.FrameSize),
                                  this.FrameColor);
                    this.DrawText(spriteBatch,
                                  location + new Microsoft.Xna.Framework.Vector2(-this.FrameSize, this.FrameSize),
                                  this.FrameColor);
                    this.DrawText(spriteBatch,
                                  location + new Microsoft.Xna.Framework.Vector2(this.FrameSize, this.FrameSize),
                                  this.FrameColor);
                }
            }
            this.DrawText(spriteBatch, location, color);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="spriteBatch">スプライトバッチ</param>
        /// <param name="color">色</param>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
                         Microsoft.Xna.Framework.Graphics.Color color)
        {
            // Draws at Location with a colour that overrides Color; the menus use this for
            // highlight and gray.
            this.Draw(spriteBatch, Microsoft.Xna.Framework.Vector2.Zero, color);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="spriteBatch">スプライトバッチ</param>
        /// <param name="location">位置</param>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch,
                         Microsoft.Xna.Framework.Vector2 location)
        {
            this.Draw(spriteBatch,
                      location,
                      this.Color);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="spriteBatch">スプライトバッチ</param>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            this.Draw(spriteBatch,
                      Microsoft.Xna.Framework.Vector2.Zero,
                      this.Color);
        }
        #endregion
    }
}
