/*
 * Loads the five layout scenes and then the five background textures from content, one asset per
 * Update call, so loading is spread over frames. IsFinish turns true on the first Update after all
 * ten are loaded. SceneDatas and BGTextures keep the same index order as the name arrays.
 */
namespace Movipas
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using SceneDataLibrary;

	public class BackGroundLoader : GameComponent
	{
		static string[] animeNames = new string[] { "ghost", "penguin", "sea", "street", "ufo" };
		static string[] bgNames = new string[] { "Game001", "Game002", "Game003", "Game004", "Game005" };
		int sceneLoadIndex;
		int bgLoadIndex;

		public SceneData[] SceneDatas
		{
			get;
			set;
		}
		public Texture2D[] BGTextures
		{
			get;
			set;
		}

		bool finish;
		public bool IsFinish
		{
			get { return finish; }
		}

		public BackGroundLoader(Game game) : base(game) { }

		public override void Initialize()
		{
			this.sceneLoadIndex = 0;
			this.bgLoadIndex = 0;
			// Initialize must run before Update, because Update stores each loaded asset into
			// these arrays by index.
			this.SceneDatas = new SceneData[animeNames.Length];
			this.BGTextures = new Texture2D[bgNames.Length];

			base.Initialize();
		}

		public override void Update(GameTime gameTime)
		{
			if (this.sceneLoadIndex < animeNames.Length)
			{
				// Index 0 loads Layout\ghost\ghost_Scene.
				this.SceneDatas[this.sceneLoadIndex] = this.Game.Content.Load<SceneData>(string.Format("Layout\\{0}\\{0}_Scene", animeNames[this.sceneLoadIndex]));
				SceneData sceneData = this.SceneDatas[this.sceneLoadIndex];
				sceneData.AddPlaySeqData("Anime");
				this.sceneLoadIndex++;
			}
			else if (this.bgLoadIndex < bgNames.Length)
			{
				this.BGTextures[this.bgLoadIndex] = this.Game.Content.Load<Texture2D>("BG/" + bgNames[this.bgLoadIndex]);
				this.bgLoadIndex++;
			}
			else
			{
				this.finish = true;
			}

			base.Update(gameTime);
		}
	}
}
