/*
 * Shows a centred logo text for three seconds and then hands over to the title scene.
 * UpdateController keeps the countdown: it subtracts each frame's elapsed time, and it cuts the
 * time to zero when any pad state held by the input component reports Repeat on Start, A, B, X or
 * Y. Once the time has run out, it assigns a new TitleScene to NextScene on the shared
 * SceneController, which then performs the fade and the switch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLibrary.Input;

namespace Movipas.Scene
{
    //**********************************************************************
    // シーン
    //**********************************************************************
    public class LogoScene : SceneComponent
    {
        /// <summary>
        /// Remaining display time; it starts at wait and is counted down in UpdateController.
        /// </summary>
        TimeSpan timer;
        double wait = 3.0;	//ロゴ表示時間(秒)

        SpriteFont font;
        TextData textData;

        public LogoScene(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
        }

        /// <summary>
        /// シーンを初期化する
        /// </summary>
        public override void Initialize()
        {
            //ロゴ表示時間を設定する
            timer = TimeSpan.FromSeconds(this.wait);

            base.Initialize();
        }

        /// <summary>
        /// シーン用のコンテンツを読み込む
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            //フォントを読み込む
            font = Content.Load<SpriteFont>("Font/16x16Font");
            // Adds 2 pixels between the characters drawn with this font.
            font.Spacing = 2;

            textData
                = new TextData(font, Resources.Logo, Color.Red, 2, 2, Color.White);
            textData.SetLocation(TextData.PositionType.HCenter | TextData.PositionType.VCenter);
        }

        /// <summary>
        /// シーン用のコントローラー状態を更新する
        /// </summary>
        /// <param name="gameTime">時間情報</param>
        protected override void UpdateController(GameTime gameTime)
        {
            //タイマーを更新
            timer -= gameTime.ElapsedGameTime;

            //スタートボタン、Aボタン、Bボタン、Xボタン、Yボタンのいずれかが押されているか
            foreach (VirtualPadState padState in Util.Input.VirtualPadStates.Values)
            {
                // The first pad with any of these buttons ends the loop, so a press on any one
                // controller is enough to skip the logo.
                if (padState.Buttons.Start.Repeat
                    || padState.Buttons.A.Repeat
                    || padState.Buttons.B.Repeat
                    || padState.Buttons.X.Repeat
                    || padState.Buttons.Y.Repeat)
                {
                    //タイマーを終了させる
                    timer = TimeSpan.Zero;
                    break;
                }
            }

            //タイマーが終了したか
            if (timer <= TimeSpan.Zero)
            {
                //次シーンにタイトルを指定
                Util.SceneController.NextScene = new TitleScene(base.Game);
            }
        }

        /// <summary>
        /// シーンを描く
        /// </summary>
        /// <param name="gameTime">時間情報</param>
        public override void Draw(GameTime gameTime)
        {
            //画面を黒でクリアする
            GraphicsDevice.Clear(Color.Black);

            // Uses the scene's own SpriteBatch after the clear, so nothing drawn earlier in the
            // frame stays visible.
            SpriteBatch.Begin();
            textData.Draw(SpriteBatch);
            SpriteBatch.End();

            //派生元を処理する
            base.Draw(gameTime);
        }
    }
}
