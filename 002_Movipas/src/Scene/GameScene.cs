/*
 * Runs one round of a swap-and-match puzzle. The field is a grid of pieces, and each piece shows
 * one tile of one of several looping movies that are rendered into off-screen buffers every frame.
 * A new row is pushed in from the bottom on a timer (AddPiece), and the player swaps two pieces
 * with the pad (UpdateGameMain, SwapPiece, UpdatePiece). When a movie is reassembled in place,
 * every idle piece of that movie fades out, the score rises and each column settles downward
 * (CheckErase, ErasePiece, SortPiece). Connection flags, kept current by CheckSwapConnect after
 * each change of grid position, decide whether a piece is drawn in color or in gray. The Mode
 * property drives the round from Init through Start and Main to Over, and after game over or an
 * exit request the hi-score is saved through a small state machine before the scene switches to
 * the title.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLibrary;
using UtilityLibrary.Input;

namespace Movipas.Scene
{
    /// <summary>
    /// ゲーム用シーン
    /// </summary>
    public class GameScene : SceneComponent
    {
        /// <summary>
        /// 拡大／縮小
        /// </summary>
        private const float Scale = 0.25f;
        /// <summary>
        /// 動画のフレーム幅
        /// </summary>
        private const int MovieWidth = 256;
        /// <summary>
        /// 動画のフレーム高さ
        /// </summary>
        private const int MovieHeight = 144;
        /// <summary>
        /// パネルの輪郭の大きさ
        /// </summary>
        private const int PanelFrame = 7;
        /// <summary>
        /// フィールドの幅
        /// </summary>
        private const int StageWidth = 640;
        /// <summary>
        /// フィールドの高さ
        /// </summary>
        private const int StageHeight = 576;
        /// <summary>
        /// サンプル表示の X 座標
        /// </summary>
        private const int SampleX = 148;
        /// <summary>
        /// サンプル表示の Y 座標
        /// </summary>
        private const int SampleY = 128;
        /// <summary>
        /// スコア表示の高さ
        /// </summary>
        private const int ScoreHeight = 36;
        /// <summary>
        /// ハイスコアのラベル表示の Y 座標
        /// </summary>
        private const int HiScoreLabelY = 80;
        /// <summary>
        /// ハイスコア表示の Y 座標
        /// </summary>
        private const int HiScoreY = 116;
        /// <summary>
        /// スコアのラベル表示の Y 座標
        /// </summary>
        private const int ScoreLabelY = 156;
        /// <summary>
        /// スコア表示の Y 座標
        /// </summary>
        private const int ScoreY = 192;
        /// <summary>
        /// ゲーム中でのスタート位置
        /// </summary>
        private const int StartLine = 4;
        /// <summary>
        /// 制限ラインの線の太さ
        /// </summary>
        private const int LimitLineSize = 4;
        /// <summary>
        /// 揺れの VALUE
        /// </summary>
        private const int QuakePower = 3;
        /// <summary>
        /// 指定時間後に止まっているかの判定を開始する
        /// </summary>
        private static TimeSpan QuakeTime = TimeSpan.FromMilliseconds(2000);
        /// <summary>
        /// ピースの移動にかかる時間
        /// </summary>
        private static TimeSpan MoveTime = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// ピースの消去にかかる時間
        /// </summary>
        private static TimeSpan EraseTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// スタート演出表示時間
        /// </summary>
        private static TimeSpan StartDrawTime = TimeSpan.FromMilliseconds(3000);
        /// <summary>
        /// ゲームオーバー演出表示時間
        /// </summary>
        private static TimeSpan OverDrawTime = TimeSpan.FromMilliseconds(2000);
        /// <summary>
        /// ヒントの移動にかかる時間
        /// </summary>
        private static TimeSpan HintMoveTime = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// ヒントの点滅にかかる時間
        /// </summary>
        private static TimeSpan HintBlinkTime = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// 未選択の場所
        /// </summary>
        private static Point UnSelectLocation = new Point(-1, -1);
        /// <summary>
        /// ヒント表示レベル
        /// </summary>
        private static int HintLevel = 1;
        /// <summary>
        /// 段階移動の時間
        /// </summary>
        static TimeSpan[] AddTimes =
        {
            TimeSpan.FromMilliseconds(10000),
            TimeSpan.FromMilliseconds(9500),
            TimeSpan.FromMilliseconds(9000),
            TimeSpan.FromMilliseconds(8500),
            TimeSpan.FromMilliseconds(8000),
            TimeSpan.FromMilliseconds(7500),
            TimeSpan.FromMilliseconds(7000),
            TimeSpan.FromMilliseconds(6500),
            TimeSpan.FromMilliseconds(6000),
            TimeSpan.FromMilliseconds(5000),
        };
        /// <summary>
        /// スピードアップの回数
        /// </summary>
        static int[] SpeedUpCounts =
        {
            10,
            10,
            15,
            15,
            20,
            20,
            25,
            25,
            30,
            -1,
        };
        /// <summary>
        /// ピースのデータ
        /// </summary>
        private class PieceData
        {
            /// <summary>
            /// アニメの番号
            /// </summary>
            public int AnimeIndex { get; set; }
            /// <summary>
            /// アニメの場所
            /// </summary>
            public Point AnimeLocation { get; set; }
            /// <summary>
            /// つながっているか
            /// </summary>
            public bool Connect { get; set; }
            /// <summary>
            /// 移動時間
            /// </summary>
            public TimeSpan RestMoveTime { get; set; }
            /// <summary>
            /// 移動先の場所
            /// </summary>
            public Point MoveLocation { get; set; }
            /// <summary>
            /// 消去時間
            /// </summary>
            public TimeSpan RestEraseTime { get; set; }
            /// <summary>
            /// 空か
            /// </summary>
            public bool IsEmpty => (AnimeIndex < 0);
            /// <summary>
            /// 移動中か
            /// </summary>
            public bool IsMove => (RestMoveTime > TimeSpan.Zero);
            /// <summary>
            /// 消去中か
            /// </summary>
            public bool IsErase => (RestEraseTime > TimeSpan.Zero);
            /// <summary>
            /// 無効でなら
            /// </summary>
            public bool IsDisable => (IsEmpty || IsMove || IsErase);
            /// <summary>
            /// データの作成
            /// </summary>
            public PieceData()
            {
                // A new piece starts empty (AnimeIndex -1), and its TimeSpan timers default to
                // zero, so IsMove and IsErase stay false until MoveStart or EraseStart is called.
                SetEmpty();
            }
            /// <summary>
            /// 移動開始
            /// </summary>
            /// <param name="location">移動先の場所</param>
            /// <param name="time">移動にかかる時間</param>
            public void MoveStart(Point location, TimeSpan time)
            {
                // Only the timer and the target are set here. The piece keeps its grid slot until
                // UpdatePiece sees the timer run out and exchanges the two slots; until then
                // DrawMovePiece interpolates where it is drawn.
                RestMoveTime = time;
                MoveLocation = location;
            }
            /// <summary>
            /// 消去開始
            /// </summary>
            /// <param name="time">消去にかかる時間</param>
            public void EraseStart(TimeSpan time)
            {
                // While this is above zero the piece counts as disabled. UpdatePiece counts it
                // down and empties the piece when it runs out, and DrawPiece uses the remaining
                // fraction as the alpha.
                RestEraseTime = time;
            }
            /// <summary>
            /// 空に設定
            /// </summary>
            public void SetEmpty()
            {
                // Only the index is cleared; AnimeLocation and Connect keep their old values, and
                // every emptiness test goes through IsEmpty.
                AnimeIndex = -1;
            }
            /// <summary>
            /// ピースを設定
            /// </summary>
            public void SetPiece(int animeIndex, int line, int column)
            {
                this.AnimeIndex = animeIndex;
                // The tile position is stored as (column, line), so X is the tile column and Y the
                // tile row inside the movie frame; with a 2×2 split, (1, 0) is the top-right
                // quarter.
                this.AnimeLocation = new Point(column, line);
            }
        }
        /// <summary>
        /// 難易度
        /// </summary>
        public enum GameLevel
        {
            /// <summary>
            /// 簡単
            /// </summary>
            Easy,
            /// <summary>
            /// 普通
            /// </summary>
            Medium,
            /// <summary>
            /// 難しい
            /// </summary>
            Hard
        }
        /// <summary>
        /// モード
        /// </summary>
        private enum GameMode
        {
            /// <summary>
            /// 初期化
            /// </summary>
            Init,
            /// <summary>
            /// ゲーム開始
            /// </summary>
            Start,
            /// <summary>
            /// ゲーム中
            /// </summary>
            Main,
            /// <summary>
            /// ゲームオーバー
            /// </summary>
            Over
        }
        /// <summary>
        /// セーブモード
        /// </summary>
        private enum SaveMode
        {
            /// <summary>
            /// 待機中
            /// </summary>
            Wait,
            /// <summary>
            /// 初期化中
            /// </summary>
            Init,
            /// <summary>
            /// 書き込み中
            /// </summary>
            Write,
            /// <summary>
            /// 終了
            /// </summary>
            End
        }
        /// <summary>
        /// グレースケールシェーダエフェクト
        /// </summary>
        private Effect grayScale;
        /// <summary>
        /// ネガエフェクト
        /// </summary>
        private Effect negaScale;
        /// <summary>
        /// アニメーション表示用バッファ
        /// </summary>
        private RenderTarget2D[] renderTargets;
        /// <summary>
        /// アニメーションテクスチャ
        /// </summary>
        private Texture2D[] animeTextures;
        /// <summary>
        /// カラーテクスチャ
        /// </summary>
        private Texture2D colorTexture;
        /// <summary>
        /// ヒントテクスチャ
        /// </summary>
        private Texture2D hintTexture;
        /// <summary>
        /// パネルテクスチャ
        /// </summary>
        private Texture2D panelTexture;
        /// <summary>
        /// カーソルテクスチャ
        /// </summary>
        private Texture2D cursorTexture;
        /// <summary>
        /// ゲーム開始表示
        /// </summary>
        private TextData startLabel;
        /// <summary>
        /// ゲームオーバー表示
        /// </summary>
        private TextData overLabel;
        /// <summary>
        /// サンプル表示
        /// </summary>
        private TextData sampleLabel;
        /// <summary>
        /// ハイスコア表示
        /// </summary>
        private TextData hiScoreLabel;
        /// <summary>
        /// スコア表示
        /// </summary>
        private TextData scoreLabel;
        /// <summary>
        /// 難易度表示
        /// </summary>
        private TextData levelLabel;
        /// <summary>
        /// ハイスコア表示
        /// </summary>
        private TextData hiScoreNumber;
        /// <summary>
        /// スコア表示
        /// </summary>
        private TextData scoreNumber;
        /// <summary>
        /// ゲームレベル表示
        /// </summary>
        private TextData levelNumber;
        /// <summary>
        /// メッセージ残り表示時間
        /// </summary>
        private TimeSpan messageDrawTime;
        /// <summary>
        /// 揺れの幅
        /// </summary>
        int quake = 0;
        /// <summary>
        /// 描画用乱数
        /// </summary>
        Random drawRand = new Random();
        /// <summary>
        /// ヒントの遷移元アニメーション
        /// </summary>
        int hintAnimeIndex = -1;
        /// <summary>
        /// ヒントの遷移元アニメーション位置
        /// </summary>
        Point hintAnimeLocation = Point.Zero;
        /// <summary>
        /// ヒントの移動残り時間
        /// </summary>
        private TimeSpan hintMoveTime;
        /// <summary>
        /// ヒントの点滅残り時間
        /// </summary>
        private TimeSpan hintBlinkTime;
        /// <summary>
        /// アバター描画情報
        /// </summary>
        AvatarDescription avatarDesc;
        /// <summary>
        /// アバター描画機能
        /// </summary>
        AvatarRenderer avatarRenderer;
        /// <summary>
        /// アバターアニメーション情報
        /// </summary>
        AvatarAnimation avatarAnime;
        /// <summary>
        /// ゲーム開始時のアバターアニメーション情報
        /// </summary>
        AvatarAnimation startAvatarAnime;
        /// <summary>
        /// 通常時のアバターアニメーション情報
        /// </summary>
        AvatarAnimation standAvatarAnime;
        /// <summary>
        /// 拍手時のアバターアニメーション情報
        /// </summary>
        AvatarAnimation clapAvatarAnime;
        /// <summary>
        /// 揺れ時のアバターアニメーション情報
        /// </summary>
        AvatarAnimation quakeAvatarAnime;
        /// <summary>
        /// 泣き顔時のアバターアニメーション情報
        /// </summary>
        AvatarAnimation cryAvatarAnime;
        /// <summary>
        /// ゲーム難易度
        /// </summary>
        private GameLevel Level { get; set; }
        /// <summary>
        /// アニメの数
        /// </summary>
        private int animeCount = 0;
        /// <summary>
        /// 横分割数
        /// </summary>
        private int divideColumn = 0;
        /// <summary>
        /// 縦分割数
        /// </summary>
        private int divideLine = 0;
        /// <summary>
        /// ピースの幅
        /// </summary>
        private int pieceWidth = 0;
        /// <summary>
        /// ピースの高さ
        /// </summary>
        private int pieceHeight = 0;
        /// <summary>
        /// ピース横数
        /// </summary>
        private int pieceColumn = 0;
        /// <summary>
        /// ピース縦数
        /// </summary>
        private int pieceLine = 0;
        /// <summary>
        /// ポーズ画面
        /// </summary>
        private GamePause gamePause;
        /// <summary>
        /// モード
        /// </summary>
        private GameMode mode = GameMode.Init;
        /// <summary>
        /// ゲームモード
        /// </summary>
        private GameMode Mode
        {
            get { return this.mode; }
            set
            {
                // The field is written first because the checks below read the new value back
                // through the property.
                this.mode = value;
                // Only Main hands the pause component a pad to watch, so pausing is possible only
                // during play; every other mode clears it.
                if (Mode == GameMode.Main)
                {
                    Util.PauseComponent.PadState = Util.CurrentPadState;
                    Util.PauseComponent.PlayerIndex = (PlayerIndex)Util.ControllerIndex;
                }
                else
                {
                    Util.PauseComponent.PadState = null;
                }
                switch (Mode)
                {
                    case GameMode.Start:
                        Util.PauseComponent.PadState = null;
                        // Start shows the GAME START banner for StartDrawTime (3000 ms);
                        // UpdateGameStart counts this down and then switches to Main, which starts
                        // the celebrate animation.
                        this.messageDrawTime = StartDrawTime;
                        break;
                    case GameMode.Main:
                        this.avatarAnime = this.startAvatarAnime;
                        // This sound-engine global variable is set to 0 each time play begins.
                        Util.SoundComponent.AudioEngine.SetGlobalVariable("SpeedOfSound", 0.0f);
                        break;
                    case GameMode.Over:
                        // Clearing quake stops the field from shaking behind the banner.
                        // OverDrawTime (2000 ms) is the slide-in time that DrawGameOver animates
                        // and UpdateGameOver waits out before A can start the save.
                        Util.PauseComponent.PadState = null;
                        this.quake = 0;
                        this.messageDrawTime = OverDrawTime;
                        this.avatarAnime = this.cryAvatarAnime;
                        this.PlayBGM(CueName.GameOverBGM);
                        this.PresenceMode = GamerPresenceMode.GameOver;
                        break;
                }
            }
        }
        /// <summary>
        /// セーブモード
        /// </summary>
        SaveMode saveMode = SaveMode.Wait;
        /// <summary>
        /// データを保存中か
        /// </summary>
        private bool IsSaving => (this.saveMode != SaveMode.Wait && this.saveMode != SaveMode.End);
        /// <summary>
        /// セーブを終了しているか
        /// </summary>
        private bool IsSaveEnd => (this.saveMode == SaveMode.End);
        /// <summary>
        /// プレゼンスモード
        /// </summary>
        private GamerPresenceMode PresenceMode
        {
            set
            {
                SignedInGamer gamer = Util.PlayerGamer;
                // Presence is only set for a signed-in player; with no gamer the value is dropped.
                if (gamer != null)
                {
                    gamer.Presence.PresenceMode = value;
                }
            }
        }
        /// <summary>
        /// ループするアバターアニメか
        /// </summary>
        private bool IsAvatarLoop
        {
            get
            {
                // Only the start (celebrate) and clap animations play once; stand, quake and cry
                // loop. UpdateBody uses this both to pick the next animation and as the loop flag
                // for Update, and UpdatePiece starts the clap only while a looping one plays, so a
                // clap never cuts into the start animation or another clap.
                return (this.avatarAnime != this.startAvatarAnime &&
                        this.avatarAnime != this.clapAvatarAnime &&
                        this.avatarAnime != this.quakeAvatarAnime);
            }
        }
        /// <summary>
        /// 揺れているか
        /// </summary>
        private bool IsQuake => (this.restAddTime <= QuakeTime);
        /// <summary>
        /// SCORE 加算
        /// </summary>
        /// <param name="addScore">加算する SCORE</param>
        private void AddScore(int addScore)
        {
            // Going past Util.MaxScore clamps the score and ends the round at once through the
            // Mode setter.
            this.score += addScore;
            if (this.score > Util.MaxScore)
            {
                this.score = Util.MaxScore;
                this.Mode = GameMode.Over;
            }
            // The hi-score for the current difficulty is raised as soon as it is beaten, so the
            // HISCORE label follows the score live; it reaches storage only through UpdateSave.
            if (this.score > Util.HiScores[(int)this.Level])
            {
                Util.HiScores[(int)this.Level] = this.score;
            }
        }
        /// <summary>
        /// 敗北一歩手前か
        /// </summary>
        private bool IsPinch
        {
            get
            {
                // Row 0 is the losing row, so a piece in row 2 reaches it after two more shifts
                // unless it is cleared. AddPiece(GameTime) and UpdatePiece use this to switch
                // between the pinch BGM and the normal one.
                for (var x = 0; x < this.pieceColumn; x++)
                {
                    if (!this.stagePieces[2, x].IsEmpty) { return true; }
                }
                return false;
            }
        }
        /// <summary>
        /// ヒントを表示しているか
        /// </summary>
        private bool IsHint => (this.speedLevel <= HintLevel);
        /// <summary>
        /// 描画データ
        /// </summary>
        SceneDataLibrary.DrawData drawData = new SceneDataLibrary.DrawData();
        /// <summary>
        /// BGM名
        /// </summary>
        protected override string BGMName => CueName.MainBGM;
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="game">ゲーム</param>
        /// <param name="level">難易度</param>
        public GameScene(Microsoft.Xna.Framework.Game game, GameLevel level) : base(game)
        {
            // Only the difficulty is stored; grid sizes, buffers and piece data depend on it and
            // are built in Initialize.
            this.Level = level;
        }
        /// <summary>
        /// ピースがフルに作れているか判定
        /// </summary>
        /// <param name="index">判定するピースの番号</param>
        /// <returns>フルに作っているなら true</returns>
        private bool IsComplete(int index)
        {
            // A movie counts as complete once every one of its divideLine × divideColumn tiles has
            // been dealt at least once since its counts were last reset. AddPiece uses this to
            // bias new pieces toward incomplete movies, and DrawSampleMovie uses it to pick a
            // color or gray thumbnail.
            for (var y = 0; y < this.divideLine; y++)
            {
                for (var x = 0; x < this.divideColumn; x++)
                {
                    if (this.existPieceCounts[index][y, x] == 0) { return false; }
                }
            }
            return true;
        }
        /// <summary>
        /// 存在ピース数初期化
        /// </summary>
        private void InitExistPiece()
        {
            // One count grid per movie, all starting at zero; Hard gives five 2×2 grids. Both
            // arrays are indexed by AnimeIndex, so animeCount must be set before this runs.
            this.existPieceCounts = new int[this.animeCount][,];
            for (var d = 0; d < this.existPieceCounts.Length; d++)
            {
                this.existPieceCounts[d] = new int[this.divideLine, this.divideColumn];
            }
            this.completePieces = new bool[this.animeCount];
            for (var d = 0; d < this.completePieces.Length; d++)
            {
                this.completePieces[d] = false;
            }
        }
        /// <summary>
        /// アニメごと、分割位置ごとの存在ピース数
        /// </summary>
        int[][,] existPieceCounts;
        /// <summary>
        /// ピース問題完成済みか
        /// </summary>
        bool[] completePieces;
        /// <summary>
        /// フィールドの四角形
        /// </summary>
        Rectangle stageRect;
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            //デフォルトのスケールを設定
            drawData.Scale = new Vector2(Scale, Scale);
            //スピードレベル初期化
            this.speedLevel = 1;
            //ゲームごとの設定
            switch (this.Level)
            {
                // All three levels split each frame 2×2; only the number of movies differs (3, 4
                // or 5), and that number sets how many sample slots, buffers and piece kinds there
                // are.
                case GameLevel.Easy:
                    this.divideColumn = 2;
                    this.divideLine = 2;
                    this.animeCount = 3;
                    break;
                case GameLevel.Medium:
                    this.divideColumn = 2;
                    this.divideLine = 2;
                    this.animeCount = 4;
                    break;
                case GameLevel.Hard:
                    this.divideColumn = 2;
                    this.divideLine = 2;
                    this.animeCount = 5;
                    break;
                default:
                    // An unknown level returns with every size still zero, before any array is
                    // built or base.Initialize() is called.
                    return;
            }
            //アニメーション数分の描画先バッファとテクスチャを作りなおす
            this.renderTargets = new RenderTarget2D[this.animeCount];
            // LoadContent fills renderTargets and DrawPanel() fills animeTextures, so both are
            // sized to the movie count here first.
            this.animeTextures = new Texture2D[this.animeCount];
            //ピース横幅ピース縦幅を計算する
            this.pieceWidth = MovieWidth / this.divideColumn;
            this.pieceHeight = MovieHeight / this.divideLine;
            //ピースの数をウィンドウサイズから求める
            this.pieceColumn = StageWidth / this.pieceWidth;
            this.pieceLine = StageHeight / this.pieceHeight;
            //ピースのデータを作る
            this.stagePieces = new PieceData[this.pieceLine + 1, this.pieceColumn];
            for (var y = 0; y < this.pieceLine; y++)
            {
                for (var x = 0; x < this.pieceColumn; x++)
                {
                    this.stagePieces[y, x] = new PieceData();
                }
            }
            //存在ピースカウントデータを作る
            InitExistPiece();
            //ピースを追加
            for (int d = 0; d < 4; d++) { AddPiece(); }
            //次の段階移動までの時間、スピードアップまでの回数を初期化
            this.restAddTime = AddTimes[this.speedLevel - 1];
            this.restSpeedUpCount = SpeedUpCounts[this.speedLevel - 1];
            //カーソル位置初期化
            this.cursorLocation = new Point(this.pieceColumn / 2, this.pieceLine - StartLine);
            base.Initialize();
            //ステージ位置を求める
            var width = this.SpriteBatch.GraphicsDevice.Viewport.Width;
            var height = this.SpriteBatch.GraphicsDevice.Viewport.Height;
            this.stageRect = new Rectangle((width - StageWidth) / 2, (height - StageHeight) / 2, StageWidth, StageHeight);
        }
        /// <summary>
        /// 位置が変わったとき接続チェック
        /// </summary>
        /// <param name="line">行</param>
        /// <param name="column">桁</param>
        /// <param name="location">判定する方向</param>
        private void CheckConnect(int line, int column, Point location)
        {
            // The direction is a Point struct passed by value, so adding this piece's tile
            // position to it below changes only the local copy.
            PieceData pidt1 = this.stagePieces[line, column];
            line += location.Y;
            column += location.X;
            // A neighbor outside the visible grid, including the staging row, is never checked, so
            // pieces on the edge connect only on their inner sides.
            if (line < 0 || line >= this.pieceLine) { return; }
            if (column < 0 || column >= this.pieceColumn) { return; }
            PieceData pidt2 = this.stagePieces[line, column];
            if (pidt1.AnimeIndex != pidt2.AnimeIndex) { return; }
            // Two neighbors connect when they show the same movie and the neighbor's tile equals
            // this tile plus the direction; tile (0, 0) with direction (1, 0) expects tile (1, 0)
            // on its right. A match sets both flags, but a mismatch never clears the neighbor's
            // flag.
            location.X += pidt1.AnimeLocation.X;
            location.Y += pidt1.AnimeLocation.Y;
            if (location == pidt2.AnimeLocation)
            {
                pidt1.Connect = pidt2.Connect = true;
            }
        }
        /// <summary>
        /// 位置が変わったとき接続チェック
        /// </summary>
        /// <param name="line">行</param>
        /// <param name="column">桁</param>
        private void CheckConnect(int line, int column)
        {
            if (line < 0 || line >= this.pieceLine) { return; }
            if (column < 0 || column >= this.pieceColumn) { return; }
            // The cell's own flag is cleared first and rebuilt from its four neighbors, so a piece
            // with no matching neighbor ends unconnected.
            this.stagePieces[line, column].Connect = false;
            CheckConnect(line, column, new Point(-1, 0));
            CheckConnect(line, column, new Point( 1, 0));
            CheckConnect(line, column, new Point( 0,-1));
            CheckConnect(line, column, new Point( 0, 1));
        }
        /// <summary>
        /// 位置が入れ変わったときに接続チェック
        /// </summary>
        /// <param name="line">行</param>
        /// <param name="column">桁</param>
        private void CheckSwapConnect(int line, int column)
        {
            // The four neighbors are rechecked too, because their flags may have relied on the
            // piece that used to be here. Each neighbor's recheck looks back at this cell, so a
            // link that is still valid is set again. Coordinates off the grid are ignored by
            // CheckConnect.
            CheckConnect(line, column);
            CheckConnect(line - 1, column);
            CheckConnect(line, column - 1);
            CheckConnect(line + 1, column);
            CheckConnect(line, column + 1);
        }
        /// <summary>
        /// カーソル位置
        /// </summary>
        private Point cursorLocation;
        /// <summary>
        /// 選択位置
        /// </summary>
        private Point selectLocation = UnSelectLocation;
        /// <summary>
        /// 乱数
        /// </summary>
        Random rand = new Random();
        /// <summary>
        /// ピースデータ
        /// </summary>
        private PieceData[,] stagePieces;
        /// <summary>
        /// コンテンツのロード
        /// </summary>
        protected override void LoadContent()
        {
            //エフェクトを読む
            this.grayScale = Content.Load<Effect>("GrayScale");
            this.negaScale = this.Content.Load<Effect>("Nega");
            //テクスチャ作成
            this.colorTexture = new Texture2D(GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            this.colorTexture.SetData(new Color[] { Color.White });
            //ヒントテクスチャを読み込む
            this.hintTexture = this.Content.Load<Texture2D>("Game/Hint");
            //パネルテクスチャを読み込む
            this.panelTexture = this.Content.Load<Texture2D>("Game/Panel");
            //カーソルテクスチャを読み込む
            this.cursorTexture = this.Content.Load<Texture2D>("Game/Cursor");
            //描画先バッファ生成
            for (var d = 0; d < this.animeCount; d++)
            {
                this.renderTargets[d] = new RenderTarget2D(GraphicsDevice, MovieWidth, MovieHeight, /*Mipmap*/0, SurfaceFormat.Color);
            }
            //ラベルデータを作る
            this.startLabel = new TextData(Util.LargeFont, "GAME START", Color.White);
            this.overLabel = new TextData(Util.LargeFont, "GAME OVER", Color.White);
            this.startLabel.SetLocation(TextData.PositionType.HCenter | TextData.PositionType.VCenter);
            this.overLabel.SetLocation(TextData.PositionType.HCenter | TextData.PositionType.VCenter);
            this.sampleLabel = new TextData(Util.MediumFont, "MOVIE", Color.Yellow);
            this.sampleLabel.SetLocation(new Rectangle(SampleX, 0, MovieHeight, 124),
                                  TextData.PositionType.HCenter | TextData.PositionType.Top | TextData.PositionType.VCenter);
            //アバターデータ作成
            var player = Util.PlayerGamer;
            if (player != null)
            {
                try
                {
                    switch (this.Level)
                    {
                        case GameLevel.Easy:
                            this.PresenceMode = GamerPresenceMode.DifficultyEasy;
                            break;
                        case GameLevel.Medium:
                            this.PresenceMode = GamerPresenceMode.DifficultyMedium;
                            break;
                        case GameLevel.Hard:
                            this.PresenceMode = GamerPresenceMode.DifficultyHard;
                            break;
                        default:
                            this.PresenceMode = GamerPresenceMode.None;
                            break;
                    }
                    this.avatarDesc = player.Avatar;
                    this.avatarRenderer = new AvatarRenderer(this.avatarDesc);
                    this.startAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
                    this.standAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.Stand0);
                    this.clapAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.Clap);
                    if (this.avatarDesc.BodyType == AvatarBodyType.Male)
                    {
                        this.quakeAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);
                        this.cryAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
                    }
                    else
                    {
                        this.quakeAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.FemaleShocked);
                        this.cryAvatarAnime = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
                    }
                }
                catch (Exception)
                {
                    this.avatarDesc = null;
                    this.avatarRenderer = null;
                }
            }
            //スコア表示用ラベルを作る
            string levelString;
            switch (this.Level)
            {
                case GameLevel.Easy:
                    levelString = "EASY";
                    break;
                case GameLevel.Medium:
                    levelString = "MEDIUM";
                    break;
                case GameLevel.Hard:
                    levelString = "HARD";
                    break;
                default:
                    levelString = "ERROR";
                    break;
            }
            this.hiScoreLabel = new TextData(Util.MediumFont, "HISCORE", Color.White);
            this.scoreLabel = new TextData(Util.MediumFont, "SCORE", Color.White);
            this.levelLabel = new TextData(Util.MediumFont, levelString, Color.Yellow);
            this.hiScoreNumber = new TextData(Util.MediumFont, "00000000", Color.White);
            this.scoreNumber = new TextData(Util.MediumFont, "00000000", Color.White);
            this.levelNumber = new TextData(Util.MediumFont, "00", Color.Yellow);
            var safeRect = Util.SafeAreaRect;
            var labelWidth = 971;
            Rectangle pos = new Rectangle(labelWidth, HiScoreLabelY, safeRect.Right - labelWidth, 0);
            this.hiScoreLabel.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            pos.Y = HiScoreY;
            this.hiScoreNumber.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            pos.Y = ScoreLabelY;
            this.scoreLabel.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            pos.Y = ScoreY;
            this.scoreNumber.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            pos.Y = safeRect.Bottom - ScoreHeight - ScoreHeight;
            this.levelLabel.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            pos.Y = safeRect.Bottom - ScoreHeight;
            this.levelNumber.SetLocation(pos, TextData.PositionType.HCenter | TextData.PositionType.Top);
            if (Util.PauseComponent.PauseData == null)
            {
                Util.PauseComponent.PauseData = new GamePause(Game);
            }
            this.gamePause = (GamePause)Util.PauseComponent.PauseData;
            base.LoadContent();
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime">時間</param>
        protected override void UpdateBody(GameTime gameTime)
        {
            switch (this.Mode)
            {
                case GameMode.Init:
                    // Play does not begin until the background loader has finished the movie data
                    // and textures used by Update and Draw; Draw also returns early while in Init.
                    if (Util.BackGroundLoader.IsFinish)
                    {
                        this.Mode = GameMode.Start;
                    }
                    break;
                default:
                    SceneDataLibrary.SceneData[] sceneDatas = Util.BackGroundLoader.SceneDatas;
                    // The movies keep advancing in Start, Main and Over, even while a save runs,
                    // so pieces and thumbnails keep animating.
                    foreach (var d in sceneDatas)
                    {
                        d.Update(gameTime.ElapsedGameTime);
                    }
                    // avatarAnime stays null until Main is entered, and avatarDesc is null when no
                    // gamer is signed in or avatar setup failed, so in those cases the avatar is
                    // skipped.
                    if (this.avatarDesc != null && this.avatarAnime != null)
                    {
                        //アバターアニメを更新
                        if (this.IsAvatarLoop)
                        {
                            // The looping states switch between stand and quake following IsQuake,
                            // which is true when the next shift is at most 2000 ms away.
                            if (this.avatarAnime == this.standAvatarAnime)
                            {
                                //他のアニメーションへ遷移
                                if (this.IsQuake)
                                {
                                    this.avatarAnime = this.quakeAvatarAnime;
                                }
                            }
                            else if (this.avatarAnime == this.quakeAvatarAnime)
                            {
                                //他のアニメーションへ遷移
                                if (!this.IsQuake)
                                {
                                    this.avatarAnime = this.standAvatarAnime;
                                    // The quake animation is rewound on the way out so it starts
                                    // from its beginning next time.
                                    this.quakeAvatarAnime.CurrentPosition = TimeSpan.Zero ;
                                }
                            }
                        }
                        //アニメの最初に戻す
                        else if (this.avatarAnime.Length <= this.avatarAnime.CurrentPosition)
                        {
                            this.avatarAnime.CurrentPosition = TimeSpan.Zero;
                            //通常アニメを再生
                            if (this.IsQuake)
                            {
                                this.avatarAnime = this.quakeAvatarAnime;
                            }
                            else
                            {
                                this.avatarAnime = this.standAvatarAnime;
                            }
                        }
                        // IsAvatarLoop is read again here because the animation may have just
                        // changed above.
                        this.avatarAnime.Update(gameTime.ElapsedGameTime, this.IsAvatarLoop);
                    }
                    break;
            }
        }
        /// <summary>
        /// 選択位置と現在のカーソルの位置にあるピースを交換する
        /// </summary>
        private void SwapPiece()
        {
            // Nothing happens when no cell is selected or the cursor is on the selected cell. Both
            // pieces get the same MoveTime (100 ms) with each other's cell as target; the grid
            // slots are exchanged later in UpdatePiece, when the first of the two timers runs out.
            if (selectLocation == cursorLocation ||
                selectLocation == UnSelectLocation) { return; }
            this.stagePieces[this.cursorLocation.Y, this.cursorLocation.X].MoveStart(this.selectLocation, MoveTime);
            this.stagePieces[this.selectLocation.Y, this.selectLocation.X].MoveStart(this.cursorLocation, MoveTime);
            // The selection is cleared at once, so the next A press starts a new selection.
            this.selectLocation = UnSelectLocation;
        }
        /// <summary>
        /// 選択可能か
        /// </summary>
        /// <param name="location">登録する位置</param>
        /// <returns>選択可能なら true</returns>
        private bool IsSelect(Point location)
        {
            // A cell can be picked only inside the visible grid and only when it holds a piece
            // that is neither moving nor fading, so empty cells and pieces already in a swap are
            // refused.
            if (location.X < 0 || location.Y < 0) { return false; }
            if (this.pieceColumn <= location.X || this.pieceLine <= location.Y) { return false; }
            if (this.stagePieces[location.Y, location.X].IsDisable) { return false; }
            return true;
        }
        /// <summary>
        /// 消去判定
        /// </summary>
        /// <param name="checkLine">判定の始まりとなるライン</param>
        /// <param name="checkColumn">判定の始まりとなるカラム</param>
        /// <param name="animeIndex">判定の始まりとなるアニメIndex</param>
        /// <returns>成立しているなら true</returns>
        private bool CheckErase(int checkLine, int checkColumn, int animeIndex)
        {
            for (var line = 0; line < this.divideLine; line++)
            {
                for (var column = 0; column < this.divideColumn; column++)
                {
                    var pdt = this.stagePieces[checkLine + line, checkColumn + column];
                    if (pdt.IsDisable) { return false; }
                    if (pdt.AnimeIndex != animeIndex) { return false; }
                    if (pdt.AnimeLocation.X != column) { return false; }
                    if (pdt.AnimeLocation.Y != line) { return false; }
                }
            }
            return true;
        }
        /// <summary>
        /// 存在しているピースを削除状態にする
        /// </summary>
        /// <param name="animeIndex">削除するアニメIndex</param>
        private void ErasePiece(int animeIndex)
        {
            for (var line = 0; line < this.pieceLine; line++)
            {
                for (var column = 0; column < this.pieceColumn; column++)
                {
                    var pdt = this.stagePieces[line, column];
                    // The whole field is scanned, so every idle piece of this movie fades, spare
                    // copies outside the completed block included; pieces already moving or fading
                    // keep their own timers.
                    if (pdt.IsDisable) { continue; }
                    if (pdt.AnimeIndex != animeIndex) { continue; }
                    pdt.EraseStart(EraseTime);
                }
            }
        }
        /// <summary>
        /// ピースの消去判定を行う
        /// </summary>
        private void CheckErase()
        {
            // Only cells where a whole block fits are tried as top-left corners: with 8 rows, 5
            // columns and a 2×2 split that is rows 0 to 6 and columns 0 to 3.
            for (var line = 0; line < this.pieceLine - this.divideLine + 1; line++)
            {
                for (var column = 0; column < this.pieceColumn - this.divideColumn + 1; column++)
                {
                    var pdt = this.stagePieces[line, column];
                    // The idle, Connect and tile (0, 0) tests are quick filters before the full
                    // block check. Once a movie starts fading its pieces are disabled, so the same
                    // block is not found again on later frames while it fades.
                    if (pdt.IsDisable) { continue; }
                    if (!pdt.Connect) { continue; }
                    if (pdt.AnimeLocation != Point.Zero) { continue; }
                    if (!this.CheckErase(line, column, pdt.AnimeIndex)) { continue; }
                    this.ErasePiece(pdt.AnimeIndex);
                    // The erase sound plays once for each completed block found in this pass.
                    Util.SoundComponent.PlaySoundEffect(CueName.EraseSE);
                }
            }
        }
        /// <summary>
        /// ピースをソートする
        /// </summary>
        private void SortPiece()
        {
            for (var column = 0; column < this.pieceColumn; column++)
            {
                // Each column is compacted toward the bottom: line walks upward looking for holes,
                // and emptyLine is a second cursor that searches above the current hole for the
                // nearest piece to drop into it.
                var line = this.pieceLine - 1;
                var emptyLine = this.pieceLine - 1;
                for (; line >= 0 && emptyLine >= 0; line--)
                {
                    var pdt1 = this.stagePieces[line, column];
                    if (!pdt1.IsEmpty) { continue; }
                    // The search must start above the hole. If emptyLine is already higher, the
                    // rows between were searched before and hold only holes, so the search goes on
                    // from there.
                    if (line <= emptyLine) { emptyLine = line - 1; }
                    for (; emptyLine >= 0; emptyLine--)
                    {
                        var pdt2 = this.stagePieces[emptyLine, column];
                        if (pdt2.IsEmpty) { continue; }
                        // The two objects trade slots, so the piece moves down and the hole moves
                        // up to where the piece was. Bottom to top, piece, hole, hole, piece
                        // becomes piece, piece, hole, hole. Connections are then rebuilt around
                        // both cells.
                        this.stagePieces[emptyLine, column] = pdt1;
                        this.stagePieces[line, column] = pdt2;
                        this.CheckSwapConnect(emptyLine, column);
                        this.CheckSwapConnect(line, column);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// ピースを追加
        /// </summary>
        private void AddPiece()
        {
            //作れていないピースを選ぶ
            for (var column = 0; column < this.pieceColumn; column++)
            {
                // Half of the time the random movie is stepped forward, wrapping around, until one
                // that is not complete is found; if all are complete the loop ends on the movie it
                // started with. With 3 movies, a start at 2 and only movie 2 complete, the choice
                // becomes 0.
                int animeIndex = this.rand.Next(this.animeCount);
                if (this.rand.NextDouble() * 100 < 50)
                {
                    for (var d = 0; d < this.animeCount; d++)
                    {
                        if (!this.completePieces[animeIndex]) { break; }
                        animeIndex = ++animeIndex % this.animeCount;
                    }
                }
                int line = this.rand.Next(this.divideLine);
                int dcolumn = this.rand.Next(this.divideColumn);
                for (var l = 0; l < this.divideLine; l++)
                {
                    for (var d = 0; d < this.divideColumn; d++)
                    {
                        if (this.existPieceCounts[animeIndex][line, dcolumn] == 0) { break; }
                        dcolumn = ++dcolumn % this.divideColumn;
                    }
                    if (this.existPieceCounts[animeIndex][line, dcolumn] == 0) { break; }
                    line = ++line % this.divideLine;
                }
                //ピケースに追加する
                var pdt = this.stagePieces[0, column];
                pdt.SetPiece(animeIndex, line, dcolumn);
                // This count records one more dealing of the tile; it returns to zero only when
                // the movie is erased.
                this.existPieceCounts[animeIndex][line, dcolumn]++;
                //追加する場所に入れる
                this.stagePieces[this.pieceLine, column] = pdt;
                //存在ピースカウントを調べなおす
                this.completePieces[animeIndex] = this.IsComplete(animeIndex);
            }
            //ピースをスクロールさせる
            for (var l = 0; l < this.pieceLine; l++)
            {
                for (var column = 0; column < this.pieceColumn; column++)
                {
                    // Every row takes the row beneath it, so the whole field moves up one row. The
                    // staging slot still holds the same object until the next call overwrites it.
                    this.stagePieces[l, column] = this.stagePieces[l + 1, column];
                }
            }
            //ピースを接続確認する
            for (var column = 0; column < this.pieceColumn; column++)
            {
                // Vertical neighbors inside the old field stay together, so only the new bottom
                // row and its link to the row above need rechecking, which CheckSwapConnect
                // covers.
                this.CheckSwapConnect(this.pieceLine - 1, column);
            }
            //敗北判定
            for (var l = 0; l < this.pieceColumn; l++)
            {
                // Losing is decided after the shift: any piece in row 0, the strip above the line
                // DrawLimitLine draws, ends the round. The rest of the method still runs once Mode
                // is Over.
                if (!this.stagePieces[0, l].IsEmpty)
                {
                    this.Mode = GameMode.Over;
                    break;
                }
            }
            //スピードアップ判定
            if (this.restSpeedUpCount >= 0)
            {
                this.restSpeedUpCount--;
                if (this.restSpeedUpCount == 0)
                {
                    this.speedLevel++;
                    this.restSpeedUpCount = SpeedUpCounts[this.speedLevel - 1];
                    Util.SoundComponent.PlaySoundEffect(CueName.SpeedUpSE);
                }
            }
            //カーソル位置をスクロールさせる
            if (this.cursorLocation.Y > 0) { this.cursorLocation.Y--; }
            if (this.selectLocation != UnSelectLocation) { this.selectLocation.Y--; }
        }
        /// <summary>
        /// 次の段階移動までの残り時間
        /// </summary>
        private TimeSpan restAddTime;
        /// <summary>
        /// スピードレベル
        /// </summary>
        private int speedLevel;
        /// <summary>
        /// スピードアップまでの残り回数
        /// </summary>
        private int restSpeedUpCount;
        /// <summary>
        /// スコア
        /// </summary>
        private int score;
        /// <summary>
        /// ピースを段階移動させる
        /// </summary>
        /// <param name="gameTime">時間</param>
        private void AddPiece(GameTime gameTime)
        {
            // restAddTime counts down to the next shift, and IsQuake compares it with QuakeTime,
            // so shaking covers the last 2000 ms before each shift.
            this.restAddTime -= gameTime.ElapsedGameTime;
            if (this.IsQuake)
            {
                // NextDouble() * 6 - 3 lies in [-3, 3) and the cast truncates toward zero, so the
                // offset is -2 to 2 (-3 only if NextDouble returns exactly 0), with 0 twice as
                // likely as each other value. Draw shifts the field frame by it and DrawPiece
                // jitters each piece by a random fraction of it.
                this.quake = (int)( (drawRand.NextDouble() * QuakePower * 2) - QuakePower );
            }
            else
            {
                this.quake = 0;
            }
            if (this.restAddTime > TimeSpan.Zero) { return; }
            // No shift happens during a swap: MoveLocation holds grid coordinates that AddPiece
            // does not move, so a shift would send the swap to the wrong cells. restAddTime stays
            // at or below zero, so the shift fires on the first frame with no moving piece.
            for (var l = 0; l < this.pieceLine; l++)
            {
                for (var c = 0; c < this.pieceColumn; c++)
                {
                    if (this.stagePieces[l, c].IsMove) { return; }
                }
            }
            this.AddPiece();
            // The interval is read after AddPiece, so a speed-up caused by this very shift applies
            // at once; the shift that raises level 1 to 2 schedules the next one after 9500 ms.
            this.restAddTime = AddTimes[this.speedLevel - 1];
            Util.SoundComponent.PlaySoundEffect(CueName.ShiftUpSE);
            //ピンチならピンチBGMに切り替える
            if (this.IsPinch && this.Mode != GameMode.Over)
            {
                PlayBGM(CueName.PinchBGM);
            }
        }
        /// <summary>
        /// ピースを更新する
        /// </summary>
        /// <param name="gameTime">時間</param>
        private void UpdatePiece(GameTime gameTime)
        {
            int eraseCount = 0;
            for (var line = 0; line < this.pieceLine; line++)
            {
                for (var column = 0; column < this.pieceColumn; column++)
                {
                    var pdt = this.stagePieces[line, column];
                    if (pdt.IsMove)
                    {
                        pdt.RestMoveTime -= gameTime.ElapsedGameTime;
                        if (!pdt.IsMove)
                        {
                            // When the first of two swapping pieces finishes, the slots are
                            // exchanged and the partner's timer is zeroed so it is not handled
                            // again. Both started with the same time, so whichever the scan
                            // reaches first completes the swap for both.
                            var moveLocation = pdt.MoveLocation;
                            var pdt2 = this.stagePieces[moveLocation.Y, moveLocation.X];
                            pdt2.RestMoveTime = TimeSpan.Zero;
                            this.stagePieces[moveLocation.Y, moveLocation.X] = pdt;
                            this.stagePieces[line, column] = pdt2;
                            // Both cells now hold a different piece, so connections are rebuilt
                            // around each.
                            this.CheckSwapConnect(line, column);
                            this.CheckSwapConnect(moveLocation.Y, moveLocation.X);
                        }
                    }
                    else if (pdt.IsErase)
                    {
                        pdt.RestEraseTime -= gameTime.ElapsedGameTime;
                        if (!pdt.IsErase)
                        {
                            var animeIndex = pdt.AnimeIndex;
                            // Finishing the fade resets the movie's tile counts and completion
                            // flag, so AddPiece treats its tiles as not yet dealt and
                            // DrawSampleMovie shows it in gray again. Each finishing piece of the
                            // movie repeats this reset.
                            for (var l = 0; l < this.divideLine; l++)
                            {
                                for (var d = 0; d < this.divideColumn; d++)
                                {
                                    this.existPieceCounts[animeIndex][l, d] = 0;
                                }
                            }
                            this.completePieces[animeIndex] = false;
                            this.stagePieces[line, column].SetEmpty();
                            //ピースの消去指定数をカウントする
                            eraseCount++;
                        }
                    }
                }
            }
            //1つでもピースが消去されていたらスコアを加算して空いた穴を詰める
            if (eraseCount > 0)
            {
                //アバターを拍手させる
                if (this.IsAvatarLoop)
                {
                    // Only a looping animation is replaced, so an unfinished start or clap
                    // animation is not restarted.
                    this.avatarAnime = this.clapAvatarAnime;
                }
                // The holes left by the erased pieces are closed at once by dropping pieces toward
                // the bottom.
                this.SortPiece();
                //SCORE 加算
                this.AddScore(1000 * this.speedLevel + eraseCount * (int)Math.Pow(2, speedLevel) );
                //ピンチでないならノーマルBGMに戻す
                if (!this.IsPinch && this.Mode != GameMode.Over)
                {
                    // Called without a cue name once the pinch has passed, leaving the pinch BGM.
                    this.PlayBGM();
                }
            }
            // The timed shift runs after moves and fades are applied, and the erase check runs
            // last, so a block completed by a swap or a drop is found on the same frame.
            this.AddPiece(gameTime);
            //消去判定を行う
            this.CheckErase();
        }
        /// <summary>
        /// ゲームスタート中の更新
        /// </summary>
        /// <param name="gameTime">時間</param>
        /// <param name="padState">ゲーム用パッドの状態</param>
        private void UpdateGameStart(GameTime gameTime, VirtualPadState padState)
        {
            // Input is ignored during the banner; only the timer runs.
            this.messageDrawTime -= gameTime.ElapsedGameTime;
            if (this.messageDrawTime <= TimeSpan.Zero)
            {
                this.Mode = GameMode.Main;
            }
        }
        /// <summary>
        /// ポーズ機能からタイトルに戻る
        /// </summary>
        private void UpdateExit()
        {
            // The pause menu's exit request stays set until the save is done. The first call
            // starts the save, after which UpdateController runs only UpdateSave; once it reports
            // End, the next call here moves to the title and clears the request.
            if (this.IsSaveEnd) {
                Util.SceneController.NextScene = new TitleScene(this.Game);
                gamePause.ExitMenu = false;
            }
            else
            {
                // Pause input is switched off so the pause menu cannot open while saving.
                Util.PauseComponent.PadState = null;
                this.saveMode = SaveMode.Init;
            }
        }
        /// <summary>
        /// ゲーム中の更新
        /// </summary>
        /// <param name="gameTime">時間</param>
        /// <param name="padState">ゲーム用パッドの状態</param>
        private void UpdateGameMain(GameTime gameTime, VirtualPadState padState)
        {
            // Pieces are updated before input, so the selection check below sees cells emptied on
            // this frame.
            this.UpdatePiece(gameTime);
            //選択したピースが消えたら選択を解除しておく
            if (this.selectLocation != UnSelectLocation)
            {
                var pdt = this.stagePieces[this.selectLocation.Y, this.selectLocation.X];
                // Only an empty cell drops the selection; a piece that is still fading stays
                // selected until it is gone.
                if (pdt.IsEmpty)
                {
                    this.selectLocation = UnSelectLocation;
                }
            }
            string soundName = string.Empty;
            var oldCursorLocation = cursorLocation;
            //カーソルの移動
            var dPad = padState.DPad;
            var thumbL = padState.ThumbSticks.Left;
            // The else-if chain allows one action per frame, in the order left, up, right, down,
            // A, B.
            if (dPad.Left.Repeat || thumbL.Left.Repeat)
            {
                this.cursorLocation.X--;
                soundName = CueName.CursorGameSE;
            }
            else if (dPad.Up.Repeat || thumbL.Up.Repeat)
            {
                this.cursorLocation.Y--;
                soundName = CueName.CursorGameSE;
            }
            else if (dPad.Right.Repeat || thumbL.Right.Repeat)
            {
                this.cursorLocation.X++;
                soundName = CueName.CursorGameSE;
            }
            else if (dPad.Down.Repeat || thumbL.Down.Repeat)
            {
                this.cursorLocation.Y++;
                soundName = CueName.CursorGameSE;
            }
            else if (padState.Buttons.A.Repeat)
            {
                //カーソルがあるピースを選択する
                if (this.selectLocation == cursorLocation)
                {
                    this.selectLocation = UnSelectLocation;
                    soundName = CueName.SelectSE;
                }
                else if (this.IsSelect(cursorLocation))
                {
                    if (this.selectLocation == UnSelectLocation)
                    {
                        this.selectLocation = cursorLocation;
                        soundName = CueName.SelectSE;
                    }
                    else
                    {
                        this.SwapPiece();
                        soundName = CueName.ChangeSE;
                    }
                }
            }
            else if (padState.Buttons.B.Repeat)
            {
                if (this.selectLocation != UnSelectLocation)
                {
                    this.selectLocation = UnSelectLocation;
                    soundName = CueName.SelectSE;
                }
            }
            //音を再生する
            if (soundName != string.Empty)
            {
                Util.SoundComponent.PlaySoundEffect(soundName);
            }
            //移動位置を補正する
            while (this.cursorLocation.X < 0) { this.cursorLocation.X += this.pieceColumn; }
            while (this.pieceColumn <= this.cursorLocation.X) { this.cursorLocation.X -= this.pieceColumn; }
            while (this.cursorLocation.Y < 0) { this.cursorLocation.Y += this.pieceLine; }
            while (this.pieceLine <= this.cursorLocation.Y) { this.cursorLocation.Y -= this.pieceLine; }
            //ヒント監視を行う
            if (this.IsHint)
            {
                var pdt = this.stagePieces[cursorLocation.Y, cursorLocation.X];
                if (!pdt.IsDisable)
                {
                    if (oldCursorLocation != cursorLocation ||
                        this.hintAnimeIndex != pdt.AnimeIndex ||
                        this.hintAnimeLocation != pdt.AnimeLocation)
                    {
                        this.hintAnimeIndex = pdt.AnimeIndex;
                        this.hintAnimeLocation = pdt.AnimeLocation;
                        this.hintMoveTime = HintMoveTime;
                        this.hintBlinkTime = HintBlinkTime;
                    }
                    else
                    {
                        // The move timer stops once it is negative; DrawHint treats any negative
                        // value as zero.
                        if (this.hintMoveTime >= TimeSpan.Zero)
                        {
                            this.hintMoveTime -= gameTime.ElapsedGameTime;
                        }
                        this.hintBlinkTime -= gameTime.ElapsedGameTime;
                        if (this.hintBlinkTime < TimeSpan.Zero)
                        {
                            this.hintBlinkTime += HintBlinkTime;
                        }
                    }
                }
                else
                {
                    // With -1 stored, the comparison above differs as soon as the cell holds an
                    // idle piece again, so the hint restarts from the field cell.
                    this.hintAnimeIndex = -1;
                }
            }
        }
        /// <summary>
        /// ゲームオーバーの描画演出のかかる時間
        /// </summary>
        /// <param name="gameTime">時間</param>
        /// <param name="padState">ゲーム用パッドの状態</param>
        private void UpdateGameOver(GameTime gameTime, VirtualPadState padState)
        {
            // The save starts only after the banner has finished sliding in and A is pressed.
            // IsSaving then routes every update to UpdateSave until End, and the next call here
            // moves to the title.
            if (this.IsSaveEnd)
            {
                Util.SceneController.NextScene = new TitleScene(this.Game);
                this.gamePause.ExitMenu = false;
            }
            //演出中は表示時間を減らす
            else if (this.messageDrawTime.TotalMilliseconds > 0)
            {
                this.messageDrawTime -= gameTime.ElapsedGameTime;
            }
            //入力でデータ保存を開始する
            else
            {
                if (Util.CurrentPadState.Buttons.A.Repeat)
                {
                    this.saveMode = SaveMode.Init;
                }
            }
        }
        /// <summary>
        /// データ保存の更新
        /// </summary>
        private void UpdateSave()
        {
            switch (this.saveMode)
            {
                case SaveMode.Init:
                    //トライアル実行中ならデータ保存を実行しない
                    if (Guide.IsTrialMode)
                    {
                        this.saveMode = SaveMode.End;
                    }
                    //デバイス情報の取得ができるならデータ保存を開始する
                    else if (Util.StorageComponent.IsConnected)
                    {
                        // With a device ready, the recursive call performs the write in the same
                        // frame.
                        this.saveMode = SaveMode.Write;
                        this.UpdateSave();
                    }
                    //デバイス情報の取得依頼をする
                    else
                    {
                        // Without a device the selector is requested and saveMode stays Init, so
                        // this branch runs again every frame until a device is connected.
                        Util.StorageComponent.ShowStorageDeviceSelector(Resources.TitleName);
                    }
                    break;
                //データ保存開始
                case SaveMode.Write:
                    try
                    {
                        Util.SaveHiScore();
                        //データ保存終了
                        this.saveMode = SaveMode.End;
                    }
                    //保存に失敗したら保存デバイスの情報をリセットして初期化に戻す
                    catch (Exception)
                    {
                        // On any failure the storage is disposed and the whole process starts
                        // again from device selection.
                        Util.StorageComponent.DisposeStorage();
                        this.saveMode = SaveMode.Init;
                    }
                    break;
            }
        }
        /// <summary>
        /// ゲームパッドの入力状態
        /// </summary>
        /// <param name="gameTime">時間</param>
        /// <param name="padState">ゲーム用パッドの状態</param>
        private void UpdateController(GameTime gameTime, VirtualPadState padState)
        {
            switch (this.Mode)
            {
                case GameMode.Start:
                    this.UpdateGameStart(gameTime, padState);
                    break;
                case GameMode.Main:
                    // When the pause menu asks to exit, play stops and UpdateExit drives the save
                    // and the scene change instead.
                    if (this.gamePause.ExitMenu)
                    {
                        this.UpdateExit();
                    }
                    else
                    {
                        this.UpdateGameMain(gameTime, padState);
                    }
                    break;
                case GameMode.Over:
                    this.UpdateGameOver(gameTime, padState);
                    break;
            }
        }
        /// <summary>
        /// コントローラの情報更新
        /// </summary>
        /// <param name="gameTime">時間</param>
        protected override void UpdateController(GameTime gameTime)
        {
            // While saving, no mode update runs, so pieces, cursor and timers stay where they
            // were; UpdateBody still advances the movies.
            if (this.IsSaving)
            {
                this.UpdateSave();
            }
            else
            {
                this.UpdateController(gameTime, Util.CurrentPadState);
            }
        }
        /// <summary>
        /// アニメーションテクスチャ
        /// </summary>
        private void DrawAnime()
        {
            var sceneDatas = Util.BackGroundLoader.SceneDatas;
            //描画を行う
            for (var d = 0; d < this.renderTargets.Length; d++)
            {
                this.GraphicsDevice.SetRenderTarget(0, this.renderTargets[d]);
                this.GraphicsDevice.Clear(Color.Black);
                SpriteBatch.Begin();
                sceneDatas[d].Draw(SpriteBatch, drawData);
                SpriteBatch.End();
            }
            //描画先を元に戻す
            this.GraphicsDevice.SetRenderTarget(0, null);
        }
        /// <summary>
        /// 背景描画
        /// </summary>
        private void DrawBG()
        {
            // Two speed levels share one background: levels 1–2 use index 0, 3–4 index 1, and so
            // on up to 9–10 with index 4. Even levels draw it through the negative effect.
            var bgTexture = Util.BackGroundLoader.BGTextures[(this.speedLevel - 1) / 2];
            if (this.speedLevel % 2 == 0)   //偶数のとき
            {
                SpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                this.negaScale.Begin();
                this.negaScale.CurrentTechnique.Passes[0].Begin();
                // The source is a centered band of the full texture width with a 16:9 shape,
                // stretched over 1280×720; a 1280×1024 texture gives a band 720 high starting at y
                // 152.
                SpriteBatch.Draw(bgTexture,
                    new Rectangle(0, 0, 1280, 720),
                    new Rectangle(0, (bgTexture.Height - (720 * bgTexture.Width / 1280)) / 2, bgTexture.Width, 720 * bgTexture.Width / 1280),
                    Color.White);
                this.negaScale.CurrentTechnique.Passes[0].End();
                this.negaScale.End();
                SpriteBatch.End();
            }
            else
            {
                SpriteBatch.Begin();
                SpriteBatch.Draw(bgTexture,
                    new Rectangle(0, 0, 1280, 720),
                    new Rectangle(0, (bgTexture.Height - (720 * bgTexture.Width / 1280)) / 2, bgTexture.Width, 720 * bgTexture.Width / 1280),
                    Color.White);
                SpriteBatch.End();
            }
        }
        /// <summary>
        /// アバターを描画する
        /// </summary>
        private void DrawAvatar()
        {
            if (this.avatarRenderer == null || this.avatarAnime == null) { return; }
            // The avatar is turned 160 degrees, moved along X, scaled to 0.7 and seen by a 30
            // degree perspective camera looking from (0, 1, 4) toward (0, 0.7, 0).
            this.avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(160)) *
                                  Matrix.CreateTranslation(1.9f, -0.2f, 0) *
                                  Matrix.CreateScale(0.7f, 0.7f, 0.7f);
            this.avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(30), GraphicsDevice.Viewport.AspectRatio, 1, 1000);
            this.avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1, 4), new Vector3(0, 0.7f, 0), Vector3.Up);
            this.avatarRenderer.Draw(this.avatarAnime.BoneTransforms, this.avatarAnime.Expression);
        }
        /// <summary>
        /// ラベルを描画する
        /// </summary>
        private void DrawLabel()
        {
            this.sampleLabel.Draw(SpriteBatch);
            this.hiScoreLabel.Draw(SpriteBatch);
            this.scoreLabel.Draw(SpriteBatch);
            this.levelLabel.Draw(SpriteBatch);
            // The three numbers are rewritten every frame from current values: the hi-score for
            // this level, the score and the speed level.
            this.DrawNumber(this.hiScoreNumber, Util.HiScores[(int)this.Level]);
            this.DrawNumber(this.scoreNumber, this.score);
            this.DrawNumber(this.levelNumber, this.speedLevel);
        }
        /// <summary>
        /// パネル描画
        /// </summary>
        /// <param name="fieldRect">フィールドの矩形</param>
        private void DrawPanel(Rectangle fieldRect)
        {
            // Draws a nine-slice frame: the texture's middle is stretched over fieldRect, its
            // 7-pixel edges become a border just outside fieldRect, and its corners fill the outer
            // corners. A 640×576 field gets a 654×590 frame.
            Rectangle rect1 = fieldRect;
            Rectangle rect2 = new Rectangle(PanelFrame, PanelFrame, panelTexture.Width - (PanelFrame * 2), panelTexture.Height - (PanelFrame * 2));
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
            rect1.Y -= PanelFrame;
            rect1.Height = PanelFrame;
            rect2.Y = 0;
            rect2.Height = PanelFrame;
            // Top edge: a 7-pixel strip above fieldRect, as wide as the field, taken from the
            // texture's top row band.
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
            rect1.Y = fieldRect.Bottom;
            rect2.Y = panelTexture.Height - PanelFrame;
            // Bottom edge: the same strip moved below fieldRect, taken from the texture's last 7
            // rows.
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
            rect1 = new Rectangle(fieldRect.Left - PanelFrame, fieldRect.Top, PanelFrame, fieldRect.Height);
            rect2 = new Rectangle(0, PanelFrame, PanelFrame, panelTexture.Height - (PanelFrame * 2));
            // Left edge: a 7-pixel column beside fieldRect, as tall as the field.
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
            rect1.X = fieldRect.Right;
            rect2.X = panelTexture.Width - PanelFrame;
            // Right edge, taken from the texture's last 7 columns.
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
            rect1 = new Rectangle(fieldRect.Left - PanelFrame, fieldRect.Top - PanelFrame, PanelFrame, PanelFrame);
            rect2 = new Rectangle(0, 0, PanelFrame, PanelFrame);
            // Corners follow in the order top-left, top-right, bottom-right, bottom-left, each
            // changing one coordinate from the one before.
            SpriteBatch.Draw(panelTexture, rect1, rect2, Color.White);
            rect1.X = fieldRect.Right;
            rect2.X = panelTexture.Width - PanelFrame;
            SpriteBatch.Draw(panelTexture, rect1, rect2, Color.White);
            rect1.Y = fieldRect.Bottom;
            rect2.Y = panelTexture.Height - PanelFrame;
            SpriteBatch.Draw(panelTexture, rect1, rect2, Color.White);
            rect1.X = fieldRect.X - PanelFrame;
            rect2.X = 0;
            SpriteBatch.Draw(panelTexture, rect1, rect2 , Color.White);
        }
        /// <summary>
        /// パネル描写
        /// </summary>
        private void DrawPanel()
        {
            Rectangle rect = new Rectangle(155, SampleY, 128, 72);
            for (var d = 0; d < this.renderTargets.Length; d++)
            {
                // animeTextures is refreshed from the render targets here, so this must run before
                // DrawSampleMovie, DrawPiece and DrawMovePiece in the same frame.
                animeTextures[d] = renderTargets[d].GetTexture();
                this.DrawPanel(rect);
                // Sample slots are 128×72, half a movie frame, placed 108 pixels apart (a 36-pixel
                // gap); DrawHint uses the same 155, SampleY and 108 values to find a tile.
                rect.Y += 108;
            }
        }
        /// <summary>
        /// サンプル動画描写
        /// </summary>
        /// <param name="completePanel">パネルが完成している動画を再生するときは true</param>
        private void DrawSampleMovie(bool completePanel)
        {
            Rectangle rect = new Rectangle(155, SampleY, 128, 72);
            for (var d = 0; d < this.renderTargets.Length; d++)
            {
                // Draw calls this twice, with true in the color batch and false in the grayscale
                // batch, so complete movies show in color and the rest in gray.
                if (completePieces[d] == completePanel)
                {
                    this.SpriteBatch.Draw(this.animeTextures[d], rect, Color.White);
                }
                rect.Y += 108;
            }
        }
        /// <summary>
        /// カーソル描写
        /// </summary>
        /// <param name="location">描画位置</param>
        /// <param name="select">選択状態なら true</param>
        private void DrawCursor(Point location, bool select)
        {
            // The cursor is shown only during Main.
            if (this.Mode != GameMode.Main) { return; }
            // Yellow marks the selected cell, red a cell that can be selected, gray one that can't
            // (empty, moving or fading).
            Color color = Color.Gray;
            if (select) { color = Color.Yellow; }
            else if (this.IsSelect(location)) { color = Color.Red; }
            // The cursor texture holds four corner marks in its quadrants; each is drawn at its
            // own size at one corner of the 128×72 cell, clockwise from the top-left.
            Rectangle srcRect = new Rectangle(0, 0, cursorTexture.Width / 2, cursorTexture.Height / 2);
            int size;
            switch (this.Level)
            {
                case GameLevel.Easy:
                    size = srcRect.Width;
                    break;
                case GameLevel.Medium:
                    size = srcRect.Width;
                    break;
                case GameLevel.Hard:
                    size = srcRect.Width;
                    break;
                default:
                    return;
            }
            int x = stageRect.Left + (location.X * pieceWidth);
            Rectangle dstRect = new Rectangle(x, stageRect.Top + (location.Y * pieceHeight), size, size);
            SpriteBatch.Draw(this.cursorTexture, dstRect, srcRect, color);
            dstRect.X += (pieceWidth - size);
            srcRect.X += srcRect.Width;
            SpriteBatch.Draw(this.cursorTexture, dstRect, srcRect, color);
            dstRect.Y += (pieceHeight - size);
            srcRect.Y += srcRect.Height;
            SpriteBatch.Draw(this.cursorTexture, dstRect, srcRect, color);
            dstRect.X = x;
            srcRect.X = 0;
            SpriteBatch.Draw(this.cursorTexture, dstRect, srcRect, color);
        }
        /// <summary>
        /// カーソル描写
        /// </summary>
        private void DrawCursor()
        {
            this.SpriteBatch.Begin();
            // The selection mark is drawn first, so when the cursor sits on the selected cell its
            // mark lies on top.
            if (this.selectLocation != UnSelectLocation)
            {
                this.DrawCursor(this.selectLocation, true);
            }
            this.DrawCursor(this.cursorLocation, false);
            this.SpriteBatch.End();
        }
        /// <summary>
        /// 数値描写
        /// </summary>
        /// <param name="text">描写するラベル</param>
        /// <param name="num">描写する数値</param>
        private void DrawNumber(TextData text, int num)
        {
            // Digits are written from the right into the label's fixed-length text, so the width
            // never changes: 1008 in an 8-character label reads 00001008, and higher digits that
            // don't fit are dropped.
            for (var d = text.Text.Length - 1; d >= 0; d--)
            {
                text.Text[d] = (char)('0' + (num % 10));
                num /= 10;
            }
            text.Draw(SpriteBatch);
        }
        /// <summary>
        /// ピース描写
        /// </summary>
        /// <param name="grayScale">グレースケールで描写するときは true</param>
        private void DrawPiece(bool grayScale)
        {
            //描写位置原点
            Vector2 loc = new Vector2(0, this.stageRect.Top);
            for (var line = 0; line < this.pieceLine; line++)
            {
                loc.X = this.stageRect.Left;
                for (var column = 0; column < this.pieceColumn; column++, loc.X += this.pieceWidth)
                {
                    PieceData pdt = this.stagePieces[line, column];
                    // Empty and moving pieces are skipped here; DrawMovePiece draws the moving
                    // ones.
                    if (pdt.IsEmpty || pdt.IsMove) { continue; }
                    Color color = Color.White;
                    // The color pass draws connected and fading pieces, and the gray pass draws
                    // the remaining idle unconnected ones, so each visible piece lands in exactly
                    // one pass.
                    if (grayScale)
                    {
                        if (pdt.IsErase) { continue; }
                        else if (pdt.Connect) { continue; }
                    }
                    else
                    {
                        if (pdt.IsErase)
                        {
                            // Alpha follows the remaining fade time: halfway through the 500 ms
                            // fade it is 255 × 250 / 500, about 127.
                            color = new Color(color, (byte)(255.0 * (pdt.RestEraseTime.TotalMilliseconds / EraseTime.TotalMilliseconds)));
                        }
                        else if (!pdt.Connect) { continue; }
                    }
                    // Each piece takes its own shake jitter; loc.X stays on the cell.
                    this.SpriteBatch.Draw
                        (
                            this.animeTextures[pdt.AnimeIndex],
                            new Vector2(loc.X + (float)(quake * drawRand.NextDouble()), loc.Y),
                            new Rectangle(pdt.AnimeLocation.X * this.pieceWidth,
                                          pdt.AnimeLocation.Y * this.pieceHeight,
                                          this.pieceWidth,
                                          this.pieceHeight)  ,
                            color
                        );
                }
                // loc.X is reset at the start of each row, and loc.Y steps one piece height per
                // row.
                loc.Y += pieceHeight;
            }
        }
        /// <summary>
        /// ピース移動中を描写する
        /// </summary>
        private void DrawMovePiece()
        {
            //描写位置原点
            Vector2 dstLoc = new Vector2(0, this.stageRect.Top);
            // Pieces in a swap are always drawn in gray, whatever their Connect flag.
            this.GrayScaleBegin();
            for (var line = 0; line < this.pieceLine; line++)
            {
                dstLoc.X = this.stageRect.Left;
                for (var column = 0; column < this.pieceColumn; column++)
                {
                    PieceData pdt = this.stagePieces[line, column];
                    if (pdt.IsMove)
                    {
                        // The drawn position moves in a straight line from the piece's own cell
                        // (dstLoc) toward its target: with 100 ms in total and 50 ms left it is
                        // halfway. The grid slot is still the origin because UpdatePiece exchanges
                        // slots only when the timer runs out.
                        var loc = new Vector2(this.stageRect.Left + pdt.MoveLocation.X * this.pieceWidth,
                                              this.stageRect.Top + pdt.MoveLocation.Y * this.pieceHeight);
                        var rest = pdt.RestMoveTime.TotalMilliseconds;
                        var total = MoveTime.TotalMilliseconds;
                        loc.X += (float)((dstLoc.X - loc.X) * rest / total);
                        loc.Y += (float)((dstLoc.Y - loc.Y) * rest / total);
                        this.SpriteBatch.Draw
                            (
                                this.animeTextures[pdt.AnimeIndex], 
                                loc, 
                                new Rectangle(pdt.AnimeLocation.X * this.pieceWidth,
                                              pdt.AnimeLocation.Y * this.pieceHeight, 
                                              this.pieceWidth, 
                                              this.pieceHeight), 
                                Color.White
                            );
                    }
                    // dstLoc advances for every cell, moving or not, so it always matches the cell
                    // being read.
                    dstLoc.X += pieceWidth;
                }
                dstLoc.Y += pieceHeight;
            }
            this.GrayScaleEnd();
        }
        /// <summary>
        /// グレースケールで描写するときの開始処理
        /// </summary>
        private void GrayScaleBegin()
        {
            // Every draw between this and GrayScaleEnd goes through the grayscale effect's first
            // pass, with blending off in this batch.
            SpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            this.grayScale.Begin();
            this.grayScale.CurrentTechnique.Passes[0].Begin();
        }
        /// <summary>
        /// グレースケールで描写するときの終了処理
        /// </summary>
        private void GrayScaleEnd()
        {
            this.grayScale.CurrentTechnique.Passes[0].End();
            this.grayScale.End();
            SpriteBatch.End();
        }
        /// <summary>
        /// ゲームスタート描画
        /// </summary>
        private void DrawGameStart()
        {
            Vector2 drawLocation = Vector2.Zero;
            // The label slides in from above during the first 500 ms, stays centered, and slides
            // out downward during the last 500 ms. With a 720-pixel back buffer, 250 ms into the
            // banner it is at -360, and with 250 ms left it is at +360.
            if (this.messageDrawTime.TotalMilliseconds >= StartDrawTime.TotalMilliseconds - 500)
            {
                drawLocation.Y = (float)(Util.Graphics.PreferredBackBufferHeight * (StartDrawTime.TotalMilliseconds - this.messageDrawTime.TotalMilliseconds) / 500.0 - Util.Graphics.PreferredBackBufferHeight);
            }
            else if (this.messageDrawTime.TotalMilliseconds <= 500)
            {
                drawLocation.Y = (float)(Util.Graphics.PreferredBackBufferHeight - (Util.Graphics.PreferredBackBufferHeight * this.messageDrawTime.TotalMilliseconds / 500.0));
            }
            SpriteBatch.Begin();
            // An alpha of 128 dims the screen by about half.
            SpriteBatch.Draw(this.colorTexture, new Rectangle(0, 0, Util.Graphics.PreferredBackBufferWidth, Util.Graphics.PreferredBackBufferHeight), new Color(Color.Black, 128));
            this.startLabel.Draw(SpriteBatch, drawLocation);
            SpriteBatch.End();
        }
        /// <summary>
        /// ゲームオーバー描画
        /// </summary>
        private void DrawGameOver()
        {
            Vector2 drawLocation = Vector2.Zero;
            if (this.messageDrawTime.TotalMilliseconds > 0)
            {
                // The label slides from one screen height above to its centered place over the
                // whole 2000 ms and then stays; with a 720-pixel back buffer and 1000 ms left the
                // offset is -360.
                drawLocation.Y = (float)(Util.Graphics.PreferredBackBufferHeight * (OverDrawTime.TotalMilliseconds - this.messageDrawTime.TotalMilliseconds) / OverDrawTime.TotalMilliseconds - Util.Graphics.PreferredBackBufferHeight);
            }
            SpriteBatch.Begin();
            SpriteBatch.Draw(this.colorTexture, new Rectangle(0, 0, Util.Graphics.PreferredBackBufferWidth, Util.Graphics.PreferredBackBufferHeight), new Color(Color.Black, 128));
            this.overLabel.Draw(SpriteBatch, drawLocation);
            SpriteBatch.End();
        }
        /// <summary>
        /// 制限ラインを引く
        /// </summary>
        private void DrawLimitLine()
        {
            // The crimson bar covers Top + 70 to Top + 74, centered on the border between row 0
            // and row 1, and runs from 11 pixels left of the field to 11 pixels right of it,
            // across the 7-pixel frame. The black copy under it is offset 2 pixels right and down
            // as a shadow.
            var drawRect = new Rectangle(stageRect.Left - (PanelFrame + LimitLineSize) + LimitLineSize / 2,
                                         stageRect.Top + this.pieceHeight - LimitLineSize / 2 + LimitLineSize / 2,
                                         stageRect.Width + ((PanelFrame + LimitLineSize) * 2),
                                         LimitLineSize);
            this.SpriteBatch.Begin();
            this.SpriteBatch.Draw(this.colorTexture, drawRect, Color.Black);
            drawRect.X -= LimitLineSize / 2;
            drawRect.Y -= LimitLineSize / 2;
            this.SpriteBatch.Draw(this.colorTexture, drawRect, Color.Crimson);
            this.SpriteBatch.End();
        }
        /// <summary>
        /// ヒントピースを描画
        /// </summary>
        private void DrawHint()
        {
            if (!this.IsHint) { return; }
            // Ticks keep the fractions below exact; a move timer that has gone below zero is
            // clamped so the hint rests on the thumbnail.
            float time = this.hintMoveTime.Ticks;
            if (time < 0f) { time = 0f; }
            var animePdt = this.stagePieces[this.cursorLocation.Y, this.cursorLocation.X];
            if (animePdt.IsDisable) { return; }
            var sampleWidth = 64;
            var sampleHeight = 36;
            var dstX = this.stageRect.Left + (this.cursorLocation.X * this.pieceWidth);
            var dstY = this.stageRect.Top + (this.cursorLocation.Y * this.pieceHeight);
            // The source is this tile's place in its movie's sample slot, each slot being 128×72
            // at x 155 and y SampleY + 108 × movie, so a tile is 64×36. Movie 1, tile (1, 0) gives
            // (219, 236).
            var srcX = 155 + (animePdt.AnimeLocation.X * sampleWidth);
            var srcY = SampleY + (108 * animePdt.AnimeIndex) + (animePdt.AnimeLocation.Y * sampleHeight);
            //移動場所を求める
            float rate = time / HintMoveTime.Ticks;
            var x = (int)(srcX + ((dstX - srcX) * rate));
            var y = (int)(srcY + ((dstY - srcY) * rate));
            var w = (int)(sampleWidth + ((this.pieceWidth - sampleWidth) * rate));
            var h = (int)(sampleHeight + ((this.pieceHeight - sampleHeight) * rate));
            //点滅色を求める
            var blinkTime = this.hintBlinkTime.Ticks;
            var blinkHalf = HintBlinkTime.Ticks / 2;
            // Over each 1000 ms cycle alpha falls from 64 to 0 at the midpoint and rises back to
            // 64, so the drawn alpha moves between 64 and 128. With 250 ms left it is 64 - 64 ×
            // 250 / 500 = 32.
            byte alpha = 64;
            if (blinkTime < blinkHalf)
            {
                alpha -= (byte)(alpha * blinkTime / blinkHalf);
            }
            else
            {
                alpha = (byte)(alpha * (blinkTime - blinkHalf) / blinkHalf);
            }
            SpriteBatch.Begin();
            SpriteBatch.Draw(hintTexture, new Rectangle(x, y, w, h), null, new Color(Color.Yellow, (byte)(64 + alpha)));
            SpriteBatch.End();
        }
        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gameTime">時間</param>
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn until the movie data has loaded.
            if (this.Mode == GameMode.Init) { return; }
            //アニメーションのフレームを作る
            this.DrawAnime();
            // The movie buffers are rendered before the back buffer is cleared and drawn on; their
            // textures are read later by DrawPanel().
            GraphicsDevice.Clear(Color.CornflowerBlue);
            //背景描写
            this.DrawBG();
            //アバター描写
            this.DrawAvatar();
            // This batch uses default blending for the labels, sample frames, complete thumbnails,
            // the shaking field frame and connected or fading pieces.
            this.SpriteBatch.Begin();
            //ラベル描写
            this.DrawLabel();
            //フィールド描写
            this.DrawPanel();
            //アニメ２を描写
            this.DrawSampleMovie(true);
            // Only the frame shifts by the whole quake offset; pieces get a random fraction of it
            // in DrawPiece.
            this.DrawPanel(new Rectangle(this.stageRect.Left + this.quake,
                                         this.stageRect.Top,
                                         this.stageRect.Width,
                                         this.stageRect.Height) );
            //ピースを描写
            this.DrawPiece(false);
            this.SpriteBatch.End();
            //グレースケールで描写するものを描写する
            this.GrayScaleBegin();
            //アニメ１を描写
            this.DrawSampleMovie(false);
            //ピースを描写
            this.DrawPiece(true);
            this.GrayScaleEnd();
            //カーソルを描写
            this.DrawCursor();
            //ピースを描写
            this.DrawMovePiece();
            //制限ラインを描画
            this.DrawLimitLine();
            //モードによって描画する
            switch (this.Mode)
            {
                // Mode overlays are drawn last, over the field, the cursor and the limit line.
                case GameMode.Start:
                    this.DrawGameStart();
                    break;
                case GameMode.Main:
                    this.DrawHint();
                    break;
                case GameMode.Over:
                    this.DrawGameOver();
                    break;
            }
            base.Draw(gameTime);
        }
    }
}
