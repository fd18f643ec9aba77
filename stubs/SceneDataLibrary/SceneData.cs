// Small working replacement of the outside layout library SceneDataLibrary, which can't be had,
// written from its callers: a scene is a set of named sequences, each a list of frames (a texture
// and how long it shows). It loads them from <asset>.xml, plays the sequences that are asked for,
// looping, and draws their current frames.
//
// <SceneData>
//   <Sequence Name="Anime">
//     <Frame Texture="Layout/ghost/ghost_0" Duration="500" />
//   </Sequence>
// </SceneData>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SceneDataLibrary
{
	/// <summary>
	/// How a scene is drawn: its scale, one by default.
	/// </summary>
	public class DrawData
	{
		public Vector2 Scale { get; set; } = Vector2.One;
	}

	public class SceneData
	{
		private class Frame
		{
			public Texture2D Texture;
			public TimeSpan Duration;
		}

		private class PlayData
		{
			public List<Frame> Frames;
			public TimeSpan Length;
			public TimeSpan Position;
		}

		private readonly Dictionary<string, List<Frame>> sequences = new Dictionary<string, List<Frame>>();
		private readonly List<PlayData> playing = new List<PlayData>();

		internal static SceneData Load(ContentManager content, string path)
		{
			SceneData scene = new SceneData();
			foreach (XElement sequence in XDocument.Load(path).Root.Elements("Sequence"))
			{
				scene.sequences.Add((string)sequence.Attribute("Name"), sequence.Elements("Frame").Select(frame => new Frame
				{
					Texture = content.Load<Texture2D>((string)frame.Attribute("Texture")),
					Duration = TimeSpan.FromMilliseconds((double)frame.Attribute("Duration")),
				}).ToList());
			}
			return scene;
		}

		/// <summary>
		/// Starts playing the named sequence from its first frame.
		/// </summary>
		public void AddPlaySeqData(string name)
		{
			if (!sequences.TryGetValue(name, out List<Frame> frames))
			{
				throw new ArgumentException("No sequence \"" + name + "\" in this scene.", "name");
			}
			playing.Add(new PlayData { Frames = frames, Length = TimeSpan.FromTicks(frames.Sum(frame => frame.Duration.Ticks)) });
		}

		/// <summary>
		/// Advances every playing sequence, looping at its end.
		/// </summary>
		public void Update(TimeSpan elapsedTime)
		{
			foreach (PlayData play in playing)
			{
				play.Position = TimeSpan.FromTicks((play.Position + elapsedTime).Ticks % play.Length.Ticks);
			}
		}

		/// <summary>
		/// Draws the current frame of every playing sequence at the origin, scaled.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch, DrawData drawData)
		{
			foreach (PlayData play in playing)
			{
				Frame frame = CurrentFrame(play);
				spriteBatch.Draw(frame.Texture, new Rectangle(0, 0, (int)(frame.Texture.Width * drawData.Scale.X),
								 (int)(frame.Texture.Height * drawData.Scale.Y)), Color.White);
			}
		}

		private static Frame CurrentFrame(PlayData play)
		{
			TimeSpan start = TimeSpan.Zero;
			foreach (Frame frame in play.Frames)
			{
				start += frame.Duration;
				if (play.Position < start)
				{
					return frame;
				}
			}
			return play.Frames[0];
		}
	}
}
