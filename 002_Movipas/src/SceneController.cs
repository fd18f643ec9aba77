/*
 * Runs scene changes as a fade-driven state machine. A scene requests a change by assigning
 * NextScene, and Update, which is skipped while paused or while an error is shown, then fades out
 * the current scene. It registers the next scene as a game component, disposes the old one and
 * waits for the new one to report IsInit before fading in. Initialize also creates the shared fade
 * and pause components and publishes them through Util. The enums set the update and draw order,
 * so the controller updates before the scene it manages and the fade and pause layers draw over
 * the scene.
 */
namespace Movipas
{
    //**********************************************************************
    // シーンコントローラー
    //**********************************************************************
    public class SceneController : Microsoft.Xna.Framework.GameComponent
    {
        /// <summary>
        /// フェード時間
        /// </summary>
        static System.TimeSpan fadeTime = System.TimeSpan.FromMilliseconds(500.0);

        /// <summary>
        /// フェードに設定する色
        /// </summary>
        static Microsoft.Xna.Framework.Graphics.Color fadeColor = Microsoft.Xna.Framework.Graphics.Color.Black;

        /// <summary>
        /// シーン描画順番列挙型
        /// </summary>
        enum SceneDrawOrder { Main, Fade, Pause, SafeArea, }

        /// <summary>
        /// シーン更新順番列挙型
        /// </summary>
        enum SceneUpdateOrder { Controller, Main, Fade, Pause, SafeArea, }

        /// <summary>
        /// ゲーム設定への参照を取得、または設定する
        /// </summary>
        //------------------------------
        public Game1 Game1 { get; private set; }
        //------------------------------

        /// <summary>
        /// フェードコンポーネントの参照を取得する
        /// </summary>
        public UtilityLibrary.FadeComponent fadeComponent;

        /// <summary>
        /// 現在のシーンへの参照を設定する
        /// </summary>
        //---------------------------------------
        private SceneComponent NowScene { get; set; }
        //---------------------------------------

        /// <summary>
        /// 次のシーンへの参照を取得、または設定する
        /// </summary>
        //---------------------------------------
        public SceneComponent NextScene { get; set; }
        //---------------------------------------

        /// <summary>
        /// ゲームコンポーネントのインスタンスを生成する
        /// </summary>
        /// <param name="game"></param>
        public SceneController(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            //ゲーム設定の参照を取得する
            this.Game1 = base.Game as Game1;

            //コンポーネントを更新する順番を設定する
            this.UpdateOrder = (int)SceneUpdateOrder.Controller;
        }

        /// <summary>
        /// コンポーネントの初期化を行う
        /// </summary>
        public override void Initialize()
        {
            //フェードコンポーネントを生成し、参照を取得する
            Util.FadeComponent = this.fadeComponent
                = new UtilityLibrary.FadeComponent(base.Game);

            //ポーズコンポーネントを生成する
            Util.PauseComponent
                = new UtilityLibrary.PauseComponent(base.Game);

            //フェードコンポーネントを追加する
            this.AddComponent(
                fadeComponent,
                SceneUpdateOrder.Fade,
                SceneDrawOrder.Fade
            );

            //ポーズコンポーネントを追加する
            this.AddComponent(
                Util.PauseComponent,
                SceneUpdateOrder.Pause,
                SceneDrawOrder.Pause
            );

            // Initialize has to run before the first Update, because Update reads fadeComponent
            // and Util.PauseComponent, which are created only here.
            base.Initialize();
        }

        /// <summary>
        /// コンポーネントを更新する
        /// </summary>
        /// <param name="gameTime">時間情報</param>
        public override void Update(
            Microsoft.Xna.Framework.GameTime gameTime)
        {
            //ポーズ中ではなく、エラー確認中でもない場合
            if (!Util.PauseComponent.IsPause
             && !Util.ShowError)
            {
                //フェード中の場合
                if (fadeComponent.IsFade)
                {
                    //フィードインが終了した場合
                    if (fadeComponent.IsFadeInEnd)
                    {
                        //フェードを終了する
                        fadeComponent.FadeEnd();
                    }
                    //フィードアウトが終了した場合
                    else if (fadeComponent.IsFadeOutEnd)
                    {
                        //既に次シーンが動き始めている場合
                        if (this.NextScene == null)
                        {
							//現在のシーンが初期化された場合
							if (NowScene.IsInit)
							{
								//無駄なメモリを削除
								System.GC.Collect();

	                            //フェードイン処理を開始する
	                            fadeComponent.FadeInStart(fadeTime, fadeColor);
							}
                        }
                        else
                        {
                            //次のシーンのコンポーネントを追加
                            this.AddComponent(this.NextScene,
                                SceneUpdateOrder.Main, SceneDrawOrder.Main);

                            //現在のシーンコンポーネントを削除する
                            if (this.NowScene != null)
                            {
                                // The old scene is disposed only after the next one has been
                                // added, while the fade-out has ended. From the start: NowScene is
                                // null, so the first fade-out takes zero time. A later Update adds
                                // LogoScene, and the calls after that wait for LogoScene.IsInit
                                // before starting a 500 ms fade-in.
                                this.NowScene.Dispose();
                            }

                            //現在のシーンの参照を次のシーンに切り替える
                            this.NowScene = this.NextScene;
                            //次のシーンの参照をクリアする
                            this.NextScene = null;
                        }
                    }
                }
                //次シーンが設定されていて、関係あるダイアログを表示していない場合
                else if(this.NextScene != null && !Util.IsGuideVisible)
                {
                    //フェードアウト処理を開始する
                    //(現在のシーンが設定されていない場合はフェード無し)
                    fadeComponent.FadeOutStart(
                        NowScene == null ?
                            System.TimeSpan.Zero : SceneController.fadeTime,
                        SceneController.fadeColor
                    );
                }
            }

            // Reached on every call. The scene logic above is skipped while paused or while an
            // error is shown, but the fade and pause components are separate game components and
            // keep their own updates.
            base.Update(gameTime);
        }

        /// <summary>
        /// シーンコンポーネントを更新対象に追加する
        /// </summary>
        /// <param name="scene">追加するコンポーネント</param>
        private void AddComponent(
            Microsoft.Xna.Framework.DrawableGameComponent scene,
            SceneUpdateOrder updateOrder,
            SceneDrawOrder drawOrder)
        {
            // Update order sets when the scene runs relative to the controller (0) and the fade
            // (2) and pause (3) layers; a scene gets Main, which is 1.
            scene.UpdateOrder = (int)updateOrder;
            // Draw order puts the scene at 0, beneath the fade overlay (1) and the pause layer
            // (2).
            scene.DrawOrder = (int)drawOrder;

            // Adding to Game.Components is what makes the game update and draw the scene; once the
            // game is running, XNA also initializes a component when it is added here.
            base.Game.Components.Add(scene);
        }
    }
}
