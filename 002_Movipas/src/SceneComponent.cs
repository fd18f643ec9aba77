/*
 * Base class for the game's scenes, built on DrawableGameComponent. Each scene gets its own
 * ContentManager on the game's service provider and root directory, so unloading the scene
 * releases only its own assets. It also gets a sprite batch created in LoadContent and a music cue
 * named by BGMName. Update always runs UpdateBody. It calls the abstract UpdateController only
 * when no error is shown, no next scene is pending, and no fade, pause or Guide is active.
 */
namespace Movipas
{
    public abstract class SceneComponent : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region プロパティ

        /// <summary>
        /// スプライトバッチ
        /// </summary>
        protected Microsoft.Xna.Framework.Graphics.SpriteBatch SpriteBatch
        {
            get;
            private set;
        }

        /// <summary> 
        /// コンテンツマネージャ
        /// </summary>
        protected Microsoft.Xna.Framework.Content.ContentManager Content
        {
            get;
            private set;
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// 初期化したかどうか
        /// </summary>
        private bool init = false;
        #endregion

        #region コントローラ更新
        /// <summary>
        /// コントローラ更新
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        protected abstract void UpdateController(Microsoft.Xna.Framework.GameTime gameTime);
        #endregion

        #region プロパティ
        /// <summary>
        /// 初期化したかどうか
        /// </summary>
        public bool IsInit
        {
            get { return this.init; }
        }

        protected Microsoft.Xna.Framework.Audio.Cue BGMCue
        {
            get;
            private set;
        }

        protected virtual string BGMName
        {
            // An empty name means no music; PlayBGM returns at once for it.
            get { return string.Empty; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SceneComponent(Microsoft.Xna.Framework.Game game) : base(game)
        {
            this.Content = new Microsoft.Xna.Framework.Content.ContentManager(
                game.Content.ServiceProvider,
                game.Content.RootDirectory
                );
        }
        #endregion

        #region 初期化（親のＩｎｉｔｉａｌｉｚｅ()をオーバーライドし、処理の最後に初期化したかどうかのフラグをON状態にする）
        /// <summary>
        /// 初期化（親のＩｎｉｔｉａｌｉｚｅ()をオーバーライドし、処理の最後に初期化したかどうかのフラグをON状態にする）
        /// </summary>
        public override void Initialize()
        {
            // base.Initialize loads content first, then the music starts. IsInit becomes true only
            // after both have finished.
            base.Initialize();
            this.PlayBGM();

            this.init = true;
        }
        #endregion

        #region リソースをロード
        /// <summary>
        /// リソースをロード
        /// </summary>
        protected override void LoadContent()
        {
            this.SpriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch(this.GraphicsDevice);
            base.LoadContent();
        }
        #endregion

        #region アンロードする
        /// <summary>
        /// アンロードする
        /// </summary>
        protected override void UnloadContent()
        {
            // The SpriteBatch is disposed, the music stopped and the scene's own content unloaded,
            // before the base unload.
            this.SpriteBatch.Dispose();
            this.StopBGM();
            this.Content.Unload();
            base.UnloadContent();
        }
        #endregion

        #region BGM再生
        protected void PlayBGM(string bgmName)
        {
            if (bgmName == string.Empty)
                return;

            // Asking for the cue already held does not restart it, so the track keeps playing
            // across repeated calls.
            if (this.BGMCue != null && this.BGMCue.Name == bgmName)
                return;

            // A different cue is stopped before the new one starts, so a scene holds at most one
            // cue.
            this.StopBGM();

            this.BGMCue = Util.SoundComponent.PlayBackgroundMusic(bgmName);
        }
        #endregion

        protected void PlayBGM()
        {
            this.PlayBGM(this.BGMName);
        }

        protected void StopBGM()
        {
            if (this.BGMCue != null)
            {
                UtilityLibrary.SoundComponent.Stop(this.BGMCue);
                // Clearing the field makes a second StopBGM do nothing, and lets a later PlayBGM
                // with the same name start the track again.
                this.BGMCue = null;
            }
        }

        #region 更新処理
        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            if (!Util.ShowError)
            {
                // UpdateBody runs even while input is blocked, so subclass work placed there
                // continues during fades, pauses and the Guide. UpdateController, the input step,
                // waits until none of these apply.
                this.UpdateBody(gameTime);

                if (Util.SceneController.NextScene == null &&
                    !Util.FadeComponent.IsFade &&
                    !Util.PauseComponent.IsPause &&
                    !Util.IsGuideVisible)
                    this.UpdateController(gameTime);
            }
            // base.Update runs every frame, even while an error is shown.
            base.Update(gameTime);
        }
        #endregion

        #region 本体更新
        /// <summary>
        /// 本体更新
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        protected virtual void UpdateBody(Microsoft.Xna.Framework.GameTime gameTime)
        {
        }
        #endregion
    }
}
