/*
 * Tracks a paused state driven by a virtual pad and, when a PauseData is set, hands drawing and
 * resuming to it. Update pauses on a Start repeat or when the pad is disconnected. It resumes on a
 * Start repeat, or when PauseData.Update returns false, after disposing that object. Setting
 * IsPause also switches the signed-in gamer's presence to Paused and restores the earlier mode on
 * resume. Nothing happens while PadState is null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLibrary.Input;

namespace UtilityLibrary
{
	public class PauseComponent : DrawableGameComponent
	{
		/// <summary>
		/// ポーズデータを取得し、または設定する
		/// </summary>
		/// <remarks>このプロパティがnullの場合、ポーズの解除は今まで通りの処理になる</remarks>
		public PauseData PauseData { get; set; }
		/// <summary>
		/// ゲームパッドの状態を取得し、設定する
		/// </summary>
		public VirtualPadState PadState { get; set; }
		/// <summary>
		/// プレイヤーインデックスを取得し、設定する
		/// </summary>
		public PlayerIndex PlayerIndex { get; set; }		
		/// <summary>
		/// ポーズ中である？
		/// </summary>
		private bool pause;
		private GamerPresenceMode PrevPresenceMode { get; set; }
		private SignedInGamer SignedInGamer { get { return Gamer.SignedInGamers[PlayerIndex]; } }
		
		/// <summary>
		/// ポーズ中である？
		/// </summary>
		public bool IsPause
		{
			get { return pause; }
			private set
			{
				if (pause == value) {
					return;
				}
				if (SignedInGamer != null) {
					if (!pause) {
						// The presence is saved only on entering pause, so resuming restores the
						// mode from before it.
						PrevPresenceMode = SignedInGamer.Presence.PresenceMode;
					}
					SignedInGamer.Presence.PresenceMode = pause
						? PrevPresenceMode
						: GamerPresenceMode.Paused;
				}
				else {
					// With no signed-in gamer at PlayerIndex, the saved mode is reset to the
					// default.
					PrevPresenceMode = default(GamerPresenceMode);
				}
				pause = value;
			}
		}
				
		/// <summary>
		/// ポーズ状態を管理するクラスの新しいインスタンスを初期化する
		/// </summary>
		public PauseComponent(Game game) : base(game) { }

		public override void Initialize()
		{
			IsPause = false;

			base.Initialize();
		}
		public override void Update(GameTime gameTime)
		{
			if (PadState != null) {
				if (IsPause) {
					// ポーズ中
					if (PauseData == null) {
						if (PadState.Buttons.Start.Repeat) {
							// ポーズを解除する
							IsPause = false;
						}
					}
					else {
						if (!PauseData.Update(gameTime, PadState)) {
							// ポーズを解除する
							if (PauseData != null) {
								PauseData.Dispose();
							}
							IsPause = false;
						}
					}
				}
				else {
					if (PadState.Buttons.Start.Repeat || !PadState.IsConnected) {
						// ポーズにする
						IsPause = true;
						if (PauseData != null) {
							PauseData.Initialize();
						}
					}
				}
			}
			
			base.Update(gameTime);
		}
		public override void Draw(GameTime gameTime)
		{
			if (IsPause) {
				if (PauseData != null) {
					PauseData.Draw(gameTime);
				}
			}

			base.Draw(gameTime);
		}
	}
}
