/*
 * Shows a system message box through the GuideComponent cycle. ShowMessage stores the title, text,
 * buttons and icon, then calls Open. On a later Update, Begin passes them to
 * Guide.BeginShowMessageBox. Once that call completes, Show stores the chosen button in
 * ResultButton. A caller should wait until IsVisible turns false before reading ResultButton.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace UtilityLibrary
{
    /// <summary>
    /// メッセージボックスの表示
    /// </summary>
    public class MessageComponent : GuideComponent
    {
        private string Title { get; set; }                          //!< タイトル名
        private string Message { get; set; }                        //!< 本文
        private string[] Buttons { get; set; }                      //!< ボタン
        private MessageBoxIcon Icon { get; set; }                    //!< アイコン
        /// <summary>
        /// Index into Buttons of the pressed button, or -1 when EndShowMessageBox returned null. It
        /// stays 0 until the first box finishes.
        /// </summary>
        public int ResultButton { get; private set; }               //!< 押されたボタン

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">ゲーム</param>
        public MessageComponent(Game game)
            : base(game)
        {
        }
        /// <summary>
        /// メッセージボックスの表示
        /// </summary>
        /// <param name="playerIndex">プレイヤーインデックス</param>
        /// <param name="title">タイトル名</param>
        /// <param name="message">本文</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="icon">アイコン</param>
        public void ShowMessage(int playerIndex, string title, string message, string[] buttons, MessageBoxIcon icon)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            Icon = icon;
            Open(playerIndex);
        }
        /// <summary>
        /// メッセージボックスの表示
        /// </summary>
        /// <param name="title">タイトル名</param>
        /// <param name="message">本文</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="icon">アイコン</param>
        public void ShowMessage(string title, string message, string[] buttons, MessageBoxIcon icon)
        {
            // A player index of -1 makes Begin use the overload that takes no player.
            ShowMessage(-1, title, message, buttons, icon);
        }

        /// <summary>
        /// ガイドの開始
        /// </summary>
        protected override void Begin()
        {
            if (PlayerIndex == -1)
            {
                // The 0 argument makes the first button the one focused when the box opens.
                AsyncResult = Guide.BeginShowMessageBox(Title, Message, Buttons, 0, Icon, null, null);
            }
            else
            {
                // The int is cast to the XNA PlayerIndex enum, so it should be in that enum's
                // range.
                AsyncResult = Guide.BeginShowMessageBox((PlayerIndex)PlayerIndex, Title , Message, Buttons, 0, Icon, null, null);
            }
        }
        /// <summary>
        /// ガイドを表示
        /// </summary>
        protected override void Show()
        {
            // The base class calls this only after IsCompleted, so this call does not block the
            // frame.
            int? button = Guide.EndShowMessageBox(AsyncResult);
            if (button == null)
            {
                ResultButton = -1;
                return;
            }
            // For example, pressing the second of two buttons gives 1.
            ResultButton = (int)button;
        }
    }
}
