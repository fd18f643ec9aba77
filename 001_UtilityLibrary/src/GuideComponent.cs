/*
 * Drives a system guide dialog through a small state machine advanced by the game's Update loop. A
 * subclass calls Open to request the dialog. Its Begin starts the asynchronous guide call and
 * stores the handle in AsyncResult. Its Show runs once that call has completed and reads the
 * outcome. Callers can watch IsVisible to learn when the whole cycle, from Open back to Wait, has
 * finished.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace UtilityLibrary
{
    public abstract class GuideComponent : GameComponent
    {
        /// <summary>
        /// Open moves Wait to Begin, and each Update advances at most one state, so a full cycle
        /// takes several frames.
        /// </summary>
        protected enum StatusType
        {
            Wait,           //!< 待機
            Begin,          //!< ガイドの開始
            Show,           //!< ガイドを表示
            End,            //!< ガイドの終了
        };

        public int PlayerIndex { get; private set; }                //!< プレイヤーインデックス
        protected StatusType Status { get; set; }                   //!< ガイドの状態
        protected IAsyncResult AsyncResult { get; set; }            //!< 非同期処理用のデータ

        /// <summary>
        /// ガイドを表示しているか
        /// </summary>
        /// <returns>trueなら表示している、falseなら表示しいていない</returns>
        public bool IsVisible
        {
            // True from the moment Open is called, including frames spent waiting for another
            // guide to close, until End returns the state to Wait.
            get { return !(Status == StatusType.Wait); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">ゲーム</param>
        public GuideComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        public override void Update(GameTime gameTime)
        {
            // Wait has no case, so an idle component does nothing here.
            switch (Status)
            {
                case StatusType.Begin:
                    BeginGuide();
                    break;
                case StatusType.Show:
                    ShowGuide();
                    break;
                case StatusType.End:
                    EndGuide();
                    break;
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="playerIndex">プレイヤーインデックス、-1で共通</param>
        protected void Open(int playerIndex)
        {
            // Status is not checked first, so calling Open mid-cycle sends the state machine back
            // to Begin.
            PlayerIndex = playerIndex;
            Status = StatusType.Begin;
        }

        /// <summary>
        /// ガイドの開始
        /// </summary>
        private void BeginGuide()
        {
            // Only one system guide can be on screen at a time, so while one is showing this stays
            // in Begin and retries on the next frame.
            if (Guide.IsVisible)
            {
                return;
            }
            Begin();
            // If the subclass's Begin left AsyncResult null, the state stays Begin and Begin is
            // called again next Update.
            if (AsyncResult != null)
            {
                Status = StatusType.Show;
            }
        }
        /// <summary>
        /// ガイドを表示
        /// </summary>
        private void ShowGuide()
        {
            // This is polled every frame, and Show is called only once the operation has
            // completed, so the subclass's End call returns at once.
            if (AsyncResult == null || !AsyncResult.IsCompleted)
            {
                return;
            }
            Show();
            // Cleared after Show, because the subclass reads AsyncResult inside Show.
            AsyncResult = null;
            Status = StatusType.End;
        }
        /// <summary>
        /// ガイドの終了
        /// </summary>
        private void EndGuide()
        {
            // End lasts one Update, so IsVisible stays true for one more frame after the result is
            // stored.
            Status = StatusType.Wait;
        }
        /// <summary>
        /// 開始
        /// </summary>
        protected abstract void Begin();
        /// <summary>
        /// 表示
        /// </summary>
        protected abstract void Show();
    }
}
