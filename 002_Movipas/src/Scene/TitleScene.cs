/*
 * Title screen that takes the player through pressing Start, choosing storage and signing in
 * before showing a menu of three difficulties, the manual and exit. The Mode property is the state
 * machine: each assignment runs that step's entry action and restarts a 120-second idle timer.
 * UpdateController then calls one update method per mode. When the timer reaches zero in any mode,
 * the scene moves to LogoScene. The scene is left only by assigning
 * Util.SceneController.NextScene, after which the base class stops calling UpdateController.
 */
namespace Movipas.Scene
{
    /// <summary>
    /// タイトルシーンクラス
    /// </summary>
    public class TitleScene : SceneComponent
    {
        #region メニュータイプ列挙型
        /// <summary>
        /// メニュータイプ列挙型
        /// </summary>
        private enum MenuType
        {
            /// <summary>
            /// These values index menuTextDatas, so they must follow the order of the menuTexts
            /// strings, and Count (5) must equal the number of strings. Util.GameLevel is cast
            /// straight to this type, which is why the three game-start entries come first.
            /// </summary>
            EasyGameStart,
            MediumGameStart,
            HardGameStart,
            Manual,
            Exit,
            Count
        }
        #endregion

        #region タイトルモード列挙型
        /// <summary>
        /// タイトルモード列挙型
        /// </summary>
        private enum TitleMode
        {
            /// <summary>
            /// コントローラ選択
            /// </summary>
            SelectController,

            /// <summary>
            /// ストレージ選択
            /// </summary>
            SelectStorage,

            /// <summary>
            /// サインイン
            /// </summary>
            SignIn,

            /// <summary>
            /// メニュー画面
            /// </summary>
            Menu
        }
        #endregion

        #region プロパティ

        #region BGM名
        /// <summary>
        /// Read by the base class during Initialize, so the title music starts with no extra code
        /// here.
        /// </summary>
        protected override string BGMName
        {
            get { return CueName.TitleBGM; }
        }
        #endregion

        #region モード
        /// <summary>
        /// モード
        /// </summary>
        private TitleMode Mode
        {
            get { return this.mode; }
            // Every assignment runs the new mode's entry action and then restarts the timer, even
            // when the mode is unchanged. In trial mode, SelectStorage assigns SignIn from inside
            // this setter. That nested assignment runs its own action and reset, and the outer
            // reset then runs again.
            set
            {
                this.mode = value;
                switch (this.mode)
                {
                    case TitleMode.SelectStorage:
                        if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                        {
                            this.Mode = TitleMode.SignIn;
                        }
                        else
                        {
                            // This only opens the selector; the choice is checked in
                            // UpdateSelectStorage. That method runs only after the Guide closes,
                            // because the base class withholds UpdateController while the Guide is
                            // visible.
                            Util.StorageComponent.ShowStorageDeviceSelector(
                                Movipas.Resources.TitleName);
                        }
                        break;
                    case TitleMode.SignIn:
                        if (!Util.IsSignInPlayer)
                        {
                            // Opens one sign-in pane without limiting it to online profiles, and
                            // only when no player is signed in. UpdateSignIn checks the outcome.
                            Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, false);
                        }
                        break;
                    case TitleMode.Menu:
                        this.PresenceMode =
                            Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.AtMenu;
                        break;
                }
                this.TimerReset();
            }
        }
        #endregion

        #region プレゼンスモード
        /// <summary>
        /// プレゼンスモード
        /// </summary>
        private Microsoft.Xna.Framework.GamerServices.GamerPresenceMode PresenceMode
        {
            set
            {
                // Presence is set only when Util.PlayerGamer returns a gamer; otherwise the value
                // is dropped.
                Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer =
                    Util.PlayerGamer;
                if (gamer != null)
                {
                    gamer.Presence.PresenceMode = value;
                }
            }
        }
        #endregion

        #endregion

        #region メンバ変数

        /// <summary>
        /// 影のフレーム
        /// </summary>
        private const int TitleShadow = 8;

        /// <summary>
        /// モード
        /// </summary>
        private TitleMode mode;

        /// <summary>
        /// モード用タイマー
        /// </summary>
        private System.TimeSpan timer;

        /// <summary>
        /// タイマー待ち時間
        /// </summary>
        private double wait = 120;

        /// <summary>
        /// プッシュスタート文字列
        /// </summary>
        private TextData pushStartText;

        /// <summary>
        /// メニューの文字列
        /// </summary>
        private string[] menuTexts = { "GAME START(EASY)", "GAME START(MEDIUM)", "GAME START(HARD)", "MANUAL", "EXIT" };

        /// <summary>
        /// メニューの文字列データ
        /// </summary>
        private TextData[] menuTextDatas;

        /// <summary>
        /// 背景テクスチャー
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D bgTexture;

        /// <summary>
        /// タイトルテクスチャー
        /// </summary>
        private Microsoft.Xna.Framework.Graphics.Texture2D titleTexture;

        /// <summary>
        /// 選択メニュー
        /// </summary>
        private MenuType selectMenu;
        #endregion

        #region 初期化

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">Gameクラスのインスタンス</param>
        public TitleScene(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Clears any presence left by an earlier scene, when a gamer is available.
            this.PresenceMode = Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.None;
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // UpdateSelectController replaces this value with the key of the pad that presses
            // Start.
            Util.ControllerIndex = 255;
            this.Mode = TitleMode.SelectController;

            // Pre-selects the menu entry whose index equals the stored game level.
            this.selectMenu = (MenuType)Util.GameLevel;

            // base.Initialize runs last; it loads content and starts the title music after the
            // mode and selection are set.
            base.Initialize();
        }
        #endregion

        #region タイマーリセット
        /// <summary>
        /// タイマーリセット
        /// </summary>
        private void TimerReset()
        {
            this.timer = System.TimeSpan.FromSeconds(wait);
        }
        #endregion

        #region リソースロード
        /// <summary>
        /// リソースロード
        /// </summary>
        protected override void LoadContent()
        {
            this.pushStartText = new TextData(
                new Microsoft.Xna.Framework.Vector2(0, 416),
                Util.MediumFont,
                "PUSH START BUTTON",
                Microsoft.Xna.Framework.Graphics.Color.Red);
            this.pushStartText.SetLocation(TextData.PositionType.HCenter);

            // Items are placed 32 pixels apart from Y 400, with an extra 16-pixel gap before the
            // last one. That gives 400, 432, 464 and 496, then 544 for EXIT.
            int top = 400;

            const int MenuYMargin = 32;

            this.menuTextDatas = new TextData[this.menuTexts.Length];
            for (int index = 0; index < this.menuTexts.Length; ++index)
            {
                if (index == this.menuTexts.Length - 1)
                {
                    top += MenuYMargin / 2;
                }

                this.menuTextDatas[index] = new TextData(
                    new Microsoft.Xna.Framework.Vector2(0, top),
                    Util.MediumFont,
                    this.menuTexts[index],
                    Microsoft.Xna.Framework.Graphics.Color.White);
                this.menuTextDatas[index].SetLocation(
                    TextData.PositionType.HCenter);

                top += MenuYMargin;
            }

            // Loaded through the scene's own ContentManager, which the base class unloads with the
            // scene.
            this.bgTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Title/BG");
            this.titleTexture = this.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Title/Title");

            base.LoadContent();
        }
        #endregion

        #region リソースアンロード
        /// <summary>
        /// リソースアンロード
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();

            this.bgTexture.Dispose();
            this.titleTexture.Dispose();
        }
        #endregion

        #endregion

        #region 更新

        #region コントローラ選択更新
        /// <summary>
        /// コントローラ選択更新
        /// </summary>
        private void UpdateSelectController()
        {
            // Every virtual pad is polled. The first pad in enumeration order with Start pressed
            // becomes the player's controller, and the return stops any later pad from claiming it
            // in the same frame.
            foreach (System.Collections.Generic.KeyValuePair<byte,
                     UtilityLibrary.Input.VirtualPadState>
                pair in Util.Input.VirtualPadStates)
            {
                UtilityLibrary.Input.VirtualPadState padState = pair.Value;
                if (padState.Buttons.Start.Repeat)
                {
                    Util.SoundComponent.PlaySoundEffect(CueName.MenuSelectSE);
                    Util.ControllerIndex =
                        pair.Key;

                    // If storage is already connected, the storage step is skipped. Otherwise
                    // entering SelectStorage opens the device selector, or in trial mode goes
                    // straight to SignIn.
                    if (Util.StorageComponent.IsConnected)
                    {
                        this.Mode = TitleMode.SignIn;
                    }
                    else
                    {
                        this.Mode = TitleMode.SelectStorage;
                    }
                    return;
                }
            }
        }
        #endregion

        #region ストレージ選択更新
        /// <summary>
        /// ストレージ選択更新
        /// </summary>
        private void UpdateSelectStorage()
        {
            // Falls back to the controller step when no device was chosen or loading throws.
            TitleMode nextMode = TitleMode.SelectController;
            if (Util.StorageComponent.IsConnected)
            {
                try
                {
                    Util.LoadHiScore();
                    nextMode = TitleMode.SignIn;
                    // The selection is re-read from Util.GameLevel after the load, so it matches
                    // whatever level the load leaves.
                    this.selectMenu = (MenuType)Util.GameLevel;
                }
                catch (System.Exception)
                {
                    // Any exception from loading disposes the storage, and the flow returns to
                    // controller selection.
                    Util.StorageComponent.DisposeStorage();
                }
            }
            this.Mode = nextMode;
        }
        #endregion

        #region サインイン更新
        /// <summary>
        /// サインイン更新
        /// </summary>
        private void UpdateSignIn()
        {
            // Reached after the sign-in pane closes, or at once if a player was already signed in.
            // With no signed-in player, the flow starts over at controller selection.
            if (Util.IsSignInPlayer)
            {
                this.Mode = TitleMode.Menu;
            }
            else
            {
                this.Mode = TitleMode.SelectController;
            }
        }
        #endregion

        #region メニュー更新
        /// <summary>
        /// メニュー更新
        /// </summary>
        private void UpdateMenu()
        {
            UtilityLibrary.Input.VirtualPadState padState =
                    Util.CurrentPadState;

            // Confirm is checked first; on that frame the cursor does not move and the timer is
            // not reset.
            if (padState.Buttons.Start.Repeat ||
                padState.Buttons.A.Repeat)
            {
                switch (this.selectMenu)
                {
                    case MenuType.EasyGameStart:
                    case MenuType.MediumGameStart:
                    case MenuType.HardGameStart:
                        GameScene.GameLevel level;
                        // Converts the three start entries to a GameScene level; the default
                        // branch covers MediumGameStart. The level is saved to Util.GameLevel, so
                        // a later Initialize pre-selects it.
                        switch (this.selectMenu)
                        {
                            case MenuType.EasyGameStart:
                                level = GameScene.GameLevel.Easy;
                                break;
                            case MenuType.HardGameStart:
                                level = GameScene.GameLevel.Hard;
                                break;
                            default:
                                level = GameScene.GameLevel.Medium;
                                break;
                        }
                        Util.GameLevel = (byte)level;
                        // Assigning NextScene hands off the scene. Once it is non-null, the base
                        // class stops calling UpdateController, so the menu takes no further
                        // input.
                        Util.SceneController.NextScene =
                            new GameScene(this.Game, level);

                        break;
                    case MenuType.Manual:
                        Util.SceneController.NextScene =
                            new ManualScene(this.Game);
                        // Presence is reset to None when leaving for the manual or exit scenes.
                        this.PresenceMode =
                            Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.None;
                        break;
                    case MenuType.Exit:
                        Util.SceneController.NextScene =
                            new ExitScene(this.Game);
                        this.PresenceMode =
                            Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.None;
                        break;
                }
                Util.SoundComponent.PlaySoundEffect(CueName.MenuSelectSE);
            }
            else if (padState.DPad.Up.Repeat ||
                     padState.ThumbSticks.Left.Up.Repeat)
            {
                // Adding Count keeps the index non-negative, so Up wraps: from EasyGameStart (0),
                // (0 − 1 + 5) % 5 = 4 selects Exit. Moving the cursor also resets the idle timer.
                this.selectMenu =
                    (MenuType)(((int)this.selectMenu - 1 + (int)MenuType.Count) %
                               (int)MenuType.Count);
                Util.SoundComponent.PlaySoundEffect(CueName.CursorMenuSE);
                this.TimerReset();
            }
            else if (padState.DPad.Down.Repeat ||
                     padState.ThumbSticks.Left.Down.Repeat)
            {
                // Down wraps the same way: from Exit (4), (4 + 1) % 5 = 0 selects EasyGameStart.
                this.selectMenu =
                    (MenuType)(((int)this.selectMenu + 1) %
                               (int)MenuType.Count);
                Util.SoundComponent.PlaySoundEffect(CueName.CursorMenuSE);
                this.TimerReset();
            }
            this.selectMenu = (MenuType)((int)this.selectMenu % (int)MenuType.Count);
        }
        #endregion

        #region コントローラ更新
        /// <summary>
        /// コントローラ更新
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        protected override void UpdateController(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The countdown advances only when the base class calls this method, so it pauses
            // during fades, pauses, the Guide or a pending scene. At zero the scene switches to
            // LogoScene and skips the mode update for that frame.
            this.timer -= gameTime.ElapsedGameTime;
            if (this.timer <= System.TimeSpan.Zero)
            {
                Util.SceneController.NextScene = new LogoScene(this.Game);
                this.PresenceMode =
                    Microsoft.Xna.Framework.GamerServices.GamerPresenceMode.None;
                return;
            }

            switch (this.Mode)
            {
                case TitleMode.SelectController:
                    this.UpdateSelectController();
                    break;
                case TitleMode.SelectStorage:
                    this.UpdateSelectStorage();
                    break;
                case TitleMode.SignIn:
                    this.UpdateSignIn();
                    break;
                case TitleMode.Menu:
                    this.UpdateMenu();
                    break;
            }
        }
        #endregion

        #endregion

        #region 描画

        #region 描画処理
        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Gray);

            this.SpriteBatch.Begin();

            this.SpriteBatch.Draw(
                this.bgTexture,
                Microsoft.Xna.Framework.Vector2.Zero,
                Microsoft.Xna.Framework.Graphics.Color.White);

            // The title is drawn twice. A black copy goes at (centre + 8, 136), then a silver copy
            // at (centre, 128) over it, leaving a shadow 8 pixels right and 8 down.
            Microsoft.Xna.Framework.Vector2 location = new Microsoft.Xna.Framework.Vector2(
                    (Util.Graphics.PreferredBackBufferWidth - this.titleTexture.Width) / 2 + TitleShadow,
                    136);
            this.SpriteBatch.Draw(
                this.titleTexture,
                location,
                Microsoft.Xna.Framework.Graphics.Color.Black);
            location.X = location.X - TitleShadow;
            location.Y = location.Y - TitleShadow;
            this.SpriteBatch.Draw(
                this.titleTexture,
                location,
                Microsoft.Xna.Framework.Graphics.Color.Silver);
            switch (this.Mode)
            {
                case TitleMode.SelectController:
                    // The timer counts down, so the prompt blinks on a 1.5-second cycle: it shows
                    // while the milliseconds modulo 1500 are below 1000 and hides for the other
                    // 500 ms.
                    if (this.timer.TotalMilliseconds % 1500 < 1000)
                    {
                        this.pushStartText.Draw(this.SpriteBatch);
                    }
                    break;
                case TitleMode.Menu:
                    for (int index = 0; index < (int)MenuType.Count; ++index)
                    {
                        TextData text = this.menuTextDatas[index];
                        Microsoft.Xna.Framework.Graphics.Color color;
                        if (index == (int)this.selectMenu)
                        {
                            color = text.Color;
                        }
                        else
                        {
                            color = Microsoft.Xna.Framework.Graphics.Color.Gray;
                        }

                        text.Draw(this.SpriteBatch, color);
                    }
                    break;
            }
            this.SpriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion

        #endregion
    }
}
