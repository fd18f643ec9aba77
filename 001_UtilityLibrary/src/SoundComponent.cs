using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace UtilityLibrary
{
	/// <summary>
	/// XACT で BGM と効果音を鳴らすコンポーネント
	/// </summary>
	public class SoundComponent : GameComponent
	{
		// The wave banks are kept so that their sounds stay loaded while the cues play.
		private WaveBank bgmWaveBank;
		private SoundBank bgmSoundBank;
		private WaveBank seWaveBank;
		private SoundBank seSoundBank;

		/// <summary>
		/// オーディオエンジン
		/// </summary>
		public AudioEngine AudioEngine { get; private set; }

		/// <summary>
		/// XACT の設定ファイルと、BGM と効果音の wave バンク・sound バンクを開く
		/// </summary>
		public SoundComponent(Game game, string settingsFile,
							  string bgmWaveBankFile, string bgmSoundBankFile,
							  string seWaveBankFile, string seSoundBankFile)
			: base(game)
		{
			AudioEngine = new AudioEngine(settingsFile);
			bgmWaveBank = new WaveBank(AudioEngine, bgmWaveBankFile);
			bgmSoundBank = new SoundBank(AudioEngine, bgmSoundBankFile);
			seWaveBank = new WaveBank(AudioEngine, seWaveBankFile);
			seSoundBank = new SoundBank(AudioEngine, seSoundBankFile);
		}
		public override void Update(GameTime gameTime)
		{
			AudioEngine.Update();

			base.Update(gameTime);
		}

		/// <summary>
		/// BGM を再生する
		/// </summary>
		/// <returns>止めるときに Stop に渡すキュー</returns>
		public Cue PlayBackgroundMusic(string name)
		{
			Cue cue = bgmSoundBank.GetCue(name);
			cue.Play();
			return cue;
		}
		/// <summary>
		/// 効果音を再生する
		/// </summary>
		public void PlaySoundEffect(string name)
		{
			seSoundBank.PlayCue(name);
		}
		/// <summary>
		/// 再生中のキューを止める
		/// </summary>
		public static void Stop(Cue cue)
		{
			if (cue.IsPlaying) {
				cue.Stop(AudioStopOptions.Immediate);
			}
		}
	}
}
