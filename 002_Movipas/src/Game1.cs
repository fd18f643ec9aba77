/*
 * Starts the game: the constructor requests a 1280x720 back buffer, and Initialize creates the
 * shared components, stores most of them in Util, registers them with the game and queues
 * LogoScene as the first scene for SceneController to pick up. While no error is pending, Update
 * animates a "LOADING..." text and Draw paints it before the registered components draw. An
 * exception thrown in Update or Draw is turned into a message box by ShowErrorMessage, which sets
 * Util.ShowError. From then on Draw leaves the screen black, and Update exits the game once the
 * box has closed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UtilityLibrary.Input;

namespace Movipas
{
    //**********************************************************************
    // ゲーム設定
    //**********************************************************************
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Back buffer size requested in the constructor; LoadContent derives the safe area from
        /// the viewport that is actually created rather than from these constants.
        /// </summary>
        const int ScreenWidth = 1280;
        const int ScreenHeight = 720;

        //スプライトバッチ
        SpriteBatch spriteBatch;

        /// <summary>
        /// The last three characters of this text are overwritten every frame to animate the dots,
        /// and index holds the position of the first of them.
        /// </summary>
        TextData loaderText;
        int index;

        /// <summary>
        /// Time accumulated by Update while no error is shown; it drives the dot animation and is
        /// only ever added to, so the cycle keeps repeating.
        /// </summary>
        TimeSpan time = TimeSpan.Zero;

        //メッセージコンポーネント
        UtilityLibrary.MessageComponent messageComponent;

        /// <summary>
        /// ゲームコンポーネントのインスタンスを生成する
        /// </summary>
        public Game1()
        {
            //グラフィック設定を取得する
            Util.Graphics = new GraphicsDeviceManager(this);

            //ゲームのデータを管理するルートディレクトリを設定する
            base.Content.RootDirectory = "Content";

            //1280:720に設定する
            Util.Graphics.PreferredBackBufferWidth = Game1.ScreenWidth;
            Util.Graphics.PreferredBackBufferHeight = Game1.ScreenHeight;

            //ゲームにデフォルトで初期化されているコンポーネントを追加する
            base.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        /// <summary>
        /// ゲームの初期化を行う
        /// </summary>
        protected override void Initialize()
        {
            //ハイスコアの初期化処理
            Util.InitHiScore();

            //生成
            //インプットコンポーネント
            Util.Input = new InputComponent(this);
            //シーンコントローラー
            Util.SceneController = new Movipas.SceneController(this);
            //バックグラウンドローダー
            Util.BackGroundLoader = new BackGroundLoader(this);
            //ストレージコンポーネント
            Util.StorageComponent = new UtilityLibrary.StorageComponent(this);
            //サウンドコンポーネント
            Util.SoundComponent = new UtilityLibrary.SoundComponent(
                                        this,
                                        // XACTファイルの名前
                                        @"Content/Audio/Movipas.xgs",
                // waveバンクファイルの名前
                                        @"Content/Audio/BGM.xwb",
                                        // soundバンクファイルの名前
                                        @"Content/Audio/BGM.xsb",
                // waveバンクファイルの名前
                                        @"Content/Audio/SE.xwb",
                                        // soundバンクファイルの名前
                                        @"Content/Audio/SE.xsb"
                                    );

            //メッセージコンポーネント
            messageComponent = new UtilityLibrary.MessageComponent(this);

            //ゲームに各コンポーネントを追加する
            base.Components.Add(Util.Input);
            base.Components.Add(Util.SceneController);
            base.Components.Add(Util.BackGroundLoader);
            base.Components.Add(Util.StorageComponent);
            base.Components.Add(Util.SoundComponent);
            base.Components.Add(messageComponent);

            //ロゴから開始する
            Util.SceneController.NextScene = new Movipas.Scene.LogoScene(this);

            // Called after the components are added, so the base implementation initializes each
            // of them.
            base.Initialize();
        }

        /// <summary>
        /// ゲームのコンテンツを読み込む
        /// この時点でゲームで使用する画像リソースなどの作成を行う
        /// </summary>
        protected override void LoadContent()
        {
            //画像を書き込む為にspriteBatchを作成
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            //フォントを読み込む
            Util.MediumFont = base.Content.Load<SpriteFont>("Font/MediumGameFont");
            Util.LargeFont = base.Content.Load<SpriteFont>("Font/LargeGameFont");

            int width, height, safeWidth, safeHeight;

            width = spriteBatch.GraphicsDevice.Viewport.Width;
            height = spriteBatch.GraphicsDevice.Viewport.Height;

            // Takes 80% of each dimension and centres it: a 1280x720 viewport gives a 1024x576
            // area at (128, 72).
            safeWidth = width * 80 / 100;
            safeHeight = height * 80 / 100;

            Util.SafeAreaRect = new Microsoft.Xna.Framework.Rectangle(
                (width - safeWidth) / 2,
                (height - safeHeight) / 2,
                safeWidth,
                safeHeight
            );

            loaderText = new TextData(
                Util.MediumFont,
                "LOADING...",
                Color.White
            );

            // "LOADING..." has 10 characters, so index is 7 and positions 7 to 9 hold the three
            // dots that Update rewrites.
            index = loaderText.Text.Length - 3;

            // Places the text relative to the safe area rather than the full screen.
            loaderText.SetLocation(
                Util.SafeAreaRect,
                TextData.PositionType.Left |
                TextData.PositionType.HCenter |
                TextData.PositionType.Top |
                TextData.PositionType.VCenter
            );
        }

        /// <summary>
        /// ゲームを更新する
        /// </summary>
        /// <param name="gameTime">時間情報</param>
        protected override void Update(GameTime gameTime)
        {
            try
            {
                // After an error has been shown, the loading animation stops and the game waits
                // for the message component to hide its box before exiting.
                if (Util.ShowError)
                {
                    //エラーメッセージを表示していない場合
                    if (!messageComponent.IsVisible)
                    {
                        //終了
                        Exit();
                    }
                }
                else
                {
                    time += gameTime.ElapsedGameTime;

                    // i counts half-second steps, and i % 4 gives 0 to 3 dots. At 1250 ms, i is 2,
                    // so positions 7 and 8 become '.' and position 9 a space, showing "LOADING..
                    // ". The pattern repeats every 2 seconds.
                    int i = (int)(time.TotalMilliseconds / 500.0);

                    for (int count = 0; count < 3; count++)
                    {
                        if (count < (i % 4))
                        {
                            loaderText.Text[index + count] = '.';
                        }
                        else
                        {
                            // Writing a space instead of removing the character keeps the text at
                            // a fixed 10 characters.
                            loaderText.Text[index + count] = ' ';
                        }
                    }
                }

                // Components, including SceneController, are still updated while the error flag is
                // set, and this catch also covers exceptions they throw.
                base.Update(gameTime);
            }
            catch (System.Exception exception)
            {
                ShowErrorMessage(exception.ToString());
            }
        }

        /// <summary>
        /// スクリーンに絵を書く
        /// </summary>
        /// <param name="gameTime">時間情報</param>
        protected override void Draw(GameTime gameTime)
        {
            try
            {
                //画面を黒でクリアする
                base.GraphicsDevice.Clear(Color.Black);

                //エラーメッセージを表示中の場合
                if (Util.ShowError)
                {
                    // Returning before base.Draw leaves only the black screen, so no component
                    // draws while the error box is up.
                    return;
                }

                spriteBatch.Begin();

                // Drawn before base.Draw, so components drawn afterwards appear over it; a scene
                // that clears the screen, as LogoScene does, hides it completely.
                loaderText.Draw(spriteBatch, Color.Silver);

                spriteBatch.End();

                base.Draw(gameTime);
            }
            catch (System.Exception exception)
            {
                ShowErrorMessage(exception.ToString());
            }
        }

        /// <summary>
        /// Shortens common namespace and type names in the exception text so that more of it fits,
        /// then keeps at most the first 255 characters for the message box.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            message = message.Replace("Microsoft.Xna.Framework", "FW");
            message = message.Replace("GameTime", "GT");
            message = message.Replace("gameTime", "gt");
            message = message.Replace("Movipas", "*");

            messageComponent.ShowMessage(
                "Error",
                message.Substring(0, System.Math.Min(255, message.Length)),
                new string[] { "OK" },
                Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Error
            );

            // From here on Update only checks whether the box is still visible, and
            // SceneController stops changing scenes.
            Util.ShowError = true;
        }
    }
}
