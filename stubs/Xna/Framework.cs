// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework (the game loop and its
// components), which no registry serves for this machine. It is not the engine: it draws no
// pixels. Game.Run reads the input commands of shared/HOST.md from standard input, one frame of
// 1/60 s at a time, and prints the strings each frame draws.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	public enum PlayerIndex { One, Two, Three, Four }

	public class GameTime
	{
		public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
		{
			TotalGameTime = totalGameTime;
			ElapsedGameTime = elapsedGameTime;
		}
		public TimeSpan TotalGameTime { get; private set; }
		public TimeSpan ElapsedGameTime { get; private set; }
	}

	public class GameServiceContainer : IServiceProvider
	{
		/// <summary>
		/// In this stub this always gives null, since the container holds no services. XNA's
		/// container gives back whatever AddService registered for the type.
		/// </summary>
		public object GetService(Type serviceType) { return null; }
	}

	public class GameComponentCollection : Collection<GameComponent>
	{
		private readonly Game game;
		internal GameComponentCollection(Game game) { this.game = game; }

		// A component added once the game is initialized is initialized at once.
		protected override void InsertItem(int index, GameComponent item)
		{
			base.InsertItem(index, item);
			if (game.IsInitialized)
			{
				item.Initialize();
			}
		}
	}

	public class GameComponent : IDisposable
	{
		public GameComponent(Game game) { Game = game; }
		public Game Game { get; private set; }
		public int UpdateOrder { get; set; }
		public virtual void Initialize() { }
		public virtual void Update(GameTime gameTime) { }
		public void Dispose() { Dispose(true); }
		protected virtual void Dispose(bool disposing)
		{
			Game.Components.Remove(this);
		}
	}

	public class DrawableGameComponent : GameComponent
	{
		public DrawableGameComponent(Game game) : base(game) { }
		public int DrawOrder { get; set; }
		public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
		public override void Initialize()
		{
			base.Initialize();
			LoadContent();
		}
		protected virtual void LoadContent() { }
		protected virtual void UnloadContent() { }
		public virtual void Draw(GameTime gameTime) { }
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			UnloadContent();
		}
	}

	public class GraphicsDeviceManager
	{
		public GraphicsDeviceManager(Game game)
		{
			game.GraphicsDeviceManager = this;
		}
		public int PreferredBackBufferWidth { get; set; } = 800;
		public int PreferredBackBufferHeight { get; set; } = 600;
		public GraphicsDevice GraphicsDevice { get; private set; }
		internal void CreateDevice()
		{
			GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
		}
	}

	public class Game : IDisposable
	{
		private bool exiting;
		private bool dump;
		private long frame;
		private TimeSpan totalTime;
		private string lastPrinted;

		public Game()
		{
			Content = new ContentManager(new GameServiceContainer());
			Components = new GameComponentCollection(this);
		}
		public ContentManager Content { get; set; }
		public GameComponentCollection Components { get; private set; }
		public GraphicsDevice GraphicsDevice { get { return GraphicsDeviceManager.GraphicsDevice; } }
		internal GraphicsDeviceManager GraphicsDeviceManager { get; set; }
		internal bool IsInitialized { get; private set; }

		/// <summary>
		/// Makes the device, initializes, then runs the input commands until Exit or their end.
		/// </summary>
		public void Run()
		{
			GraphicsDeviceManager.CreateDevice();
			Initialize();
			// LoadContent runs here, after Initialize. In XNA the base Game.Initialize calls
			// LoadContent, so an Initialize override that skips the base still gets its content
			// loaded in this stub.
			LoadContent();
			string line;
			// Frames come only from input command lines, not from a real-time loop. Run also ends
			// once standard input runs out, even without a call to Exit.
			while (!exiting && (line = Console.In.ReadLine()) != null)
			{
				RunCommand(line.Trim());
			}
			UnloadContent();
		}
		public void Exit() { exiting = true; }

		/// <summary>
		/// Runs one frame: update, draw, then prints the frame's strings when they changed.
		/// </summary>
		public void Tick()
		{
			frame++;
			// Game time follows the frame count, not the clock. Frame 1 falls at 166,666 ticks and
			// frame 2 at 333,333, so each ElapsedGameTime is 166,666 or 166,667 ticks.
			TimeSpan now = TimeSpan.FromTicks(frame * TimeSpan.TicksPerSecond / 60);
			GameTime gameTime = new GameTime(now, now - totalTime);
			totalTime = now;
			Update(gameTime);
			GraphicsDevice.DrawRecord.Clear();
			GraphicsDevice.SetRenderTarget(0, null);
			Draw(gameTime);
			var texts = GraphicsDevice.DrawRecord.Where(d => d.Target == "screen" && d.Text != null).ToList();
			string key = string.Join("|", texts.Select(d => d.Text + d.Color));
			if (key != lastPrinted)
			{
				lastPrinted = key;
				Console.WriteLine("frame " + frame + ": " + string.Join(" | ", texts.Select(d => string.Format(
					CultureInfo.InvariantCulture, "\"{0}\" {1} ({2:0.##},{3:0.##})", d.Text, d.Color, d.Position.X, d.Position.Y))));
			}
			if (dump)
			{
				dump = false;
				foreach (DrawCall call in GraphicsDevice.DrawRecord)
				{
					Console.WriteLine("draw: " + call);
				}
			}
		}

		private void RunCommand(string line)
		{
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int count = words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1;
			if (words[0] == "dump")
			{
				dump = true;
				return;
			}
			if (words[0] == "wait")
			{
				RunFrames(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0), count);
				return;
			}
			Vector2 stick = Vector2.Zero;
			Buttons buttons = 0;
			foreach (string name in words[0].Split('+'))
			{
				switch (name)
				{
					case "StickUp": stick.Y = 1; break;
					case "StickDown": stick.Y = -1; break;
					case "StickLeft": stick.X = -1; break;
					case "StickRight": stick.X = 1; break;
					default:
						string button = name is "Up" or "Down" or "Left" or "Right" ? "DPad" + name : name;
						if (!Enum.TryParse(button, out Buttons pressed))
						{
							Console.Error.WriteLine("unknown input: " + line);
							return;
						}
						buttons |= pressed;
						break;
				}
			}
			RunFrames(new GamePadState(stick, Vector2.Zero, 0, 0, buttons), count);
			RunFrames(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0), 1);
		}

		private void RunFrames(GamePadState padState, int count)
		{
			GamePad.Scripted = padState;
			for (int index = 0; index < count && !exiting; index++)
			{
				Tick();
			}
		}

		protected virtual void Initialize()
		{
			// Components added while this runs are initialized too, in adding order.
			for (int index = 0; index < Components.Count; index++)
			{
				Components[index].Initialize();
			}
			IsInitialized = true;
		}
		protected virtual void LoadContent() { }
		protected virtual void UnloadContent() { }
		protected virtual void Update(GameTime gameTime)
		{
			foreach (GameComponent component in Components.OrderBy(c => c.UpdateOrder).ToList())
			{
				component.Update(gameTime);
			}
		}
		protected virtual void Draw(GameTime gameTime)
		{
			foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder).ToList())
			{
				component.Draw(gameTime);
			}
		}
		public void Dispose() { }
	}
}

namespace Microsoft.Xna.Framework
{
	/// <summary>
	/// Stand-in only: puts back what outlives a game (the pads, the guide, who is signed in), for
	/// tests that run one after another.
	/// </summary>
	public static class StandIn
	{
		public static void Reset()
		{
			for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
			{
				GamePad.SetState(index, null);
			}
			GamePad.Scripted = default(GamePadState);
			GamerServices.Guide.SimulateTrialMode = true;
			GamerServices.Guide.Open.Clear();
			Array.Clear(GamerServices.Gamer.SignedInGamers.Gamers);
		}
	}
}
