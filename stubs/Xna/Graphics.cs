// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework.Graphics: the renderer and the
// device are not rebuilt. It draws no pixels; it records each draw call of a frame (DrawRecord) so
// the frame's strings can be printed, and checks SpriteBatch's Begin/End pairing as XNA does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum SpriteBlendMode { None }
	public enum SpriteSortMode { Deferred }
	public enum SaveStateMode { None }
	public enum SpriteEffects { None }
	public enum TextureUsage { None }
	public enum SurfaceFormat { Color }

	public struct Color
	{
		public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
		public Color(Color rgb, byte a) : this(rgb.R, rgb.G, rgb.B, a) { }
		public byte R { get; private set; }
		public byte G { get; private set; }
		public byte B { get; private set; }
		public byte A { get; private set; }
		public static Color White { get { return new Color(255, 255, 255, 255); } }
		public static Color Black { get { return new Color(0, 0, 0, 255); } }
		public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
		public static Color Gray { get { return new Color(128, 128, 128, 255); } }
		public static Color Red { get { return new Color(255, 0, 0, 255); } }
		public static Color Silver { get { return new Color(192, 192, 192, 255); } }
		public static Color Crimson { get { return new Color(220, 20, 60, 255); } }
		public static Color CornflowerBlue { get { return new Color(100, 149, 237, 255); } }
		public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", R, G, B, A); }
	}

	public struct Viewport
	{
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		public float AspectRatio { get { return (float)Width / Height; } }
	}

	/// <summary>
	/// One recorded draw call: its target ("screen" or "render target k"), the texture's asset name
	/// or the string drawn, where, from which part of the texture, in which colour and effect.
	/// </summary>
	public class DrawCall
	{
		public string Target { get; internal set; }
		public Texture2D Texture { get; internal set; }
		public string Text { get; internal set; }
		public Vector2 Position { get; internal set; }
		public Rectangle Destination { get; internal set; }
		public Rectangle? Source { get; internal set; }
		public Color Color { get; internal set; }
		public string Effect { get; internal set; }
		public override string ToString()
		{
			string what = Text != null ? "\"" + Text + "\"" : Texture.Name ?? "texture " + Texture.Width + "x" + Texture.Height;
			return Target + " | " + what + " | " + Destination + " | " + (Source?.ToString() ?? "-") + " | " + Color
				+ (Effect != null ? " | " + Effect : string.Empty);
		}
	}

	public class GraphicsDevice
	{
		private readonly Viewport backBuffer;
		private RenderTarget2D renderTarget;
		internal int RenderTargetCount;

		internal GraphicsDevice(int width, int height)
		{
			backBuffer = new Viewport { Width = width, Height = height };
			Viewport = backBuffer;
			ScissorRectangle = new Rectangle(0, 0, width, height);
		}
		public Viewport Viewport { get; private set; }
		public Rectangle ScissorRectangle { get; private set; }
		/// <summary>
		/// Stand-in only: the draw calls of the frame drawn last.
		/// </summary>
		public List<DrawCall> DrawRecord { get; } = new List<DrawCall>();
		internal string TargetName { get { return renderTarget == null ? "screen" : renderTarget.Name; } }

		/// <summary>
		/// Does nothing in this stub; XNA fills the current target with the colour.
		/// </summary>
		public void Clear(Color color) { }
		public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
		{
			this.renderTarget = renderTarget;
			Viewport = renderTarget == null ? backBuffer : new Viewport { Width = renderTarget.Width, Height = renderTarget.Height };
		}
	}

	public class Texture2D : IDisposable
	{
		public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
			: this(null, width, height)
		{
		}
		internal Texture2D(string name, int width, int height)
		{
			Name = name;
			Width = width;
			Height = height;
		}
		public string Name { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		/// <summary>
		/// The data is ignored here; XNA copies it into the texture.
		/// </summary>
		public void SetData<T>(T[] data) where T : struct { }
		public bool IsDisposed { get; private set; }
		/// <summary>
		/// Only sets IsDisposed; in this stub there is no device memory to free.
		/// </summary>
		public void Dispose() { IsDisposed = true; }
	}

	public class RenderTarget2D
	{
		private readonly Texture2D texture;
		public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
		{
			texture = new Texture2D("render target " + graphicsDevice.RenderTargetCount++, width, height);
		}
		internal string Name { get { return texture.Name; } }
		public int Width { get { return texture.Width; } }
		public int Height { get { return texture.Height; } }
		public Texture2D GetTexture() { return texture; }
	}

	/// <summary>
	/// A font whose characters each advance Size pixels plus Spacing; a line is Size pixels high.
	/// </summary>
	public class SpriteFont
	{
		private readonly int size;
		internal SpriteFont(int size, float spacing)
		{
			this.size = size;
			Spacing = spacing;
		}
		public float Spacing { get; set; }
		public Vector2 MeasureString(string text)
		{
			string[] lines = text.Split('\n');
			return new Vector2(lines.Max(line => line.Length) * (size + Spacing), lines.Length * size);
		}
		public Vector2 MeasureString(StringBuilder text) { return MeasureString(text.ToString()); }
	}

	public class EffectPass
	{
		public void Begin() { }
		public void End() { }
	}

	public class EffectTechnique
	{
		public ReadOnlyCollection<EffectPass> Passes { get; } = new ReadOnlyCollection<EffectPass>(new[] { new EffectPass() });
	}

	/// <summary>
	/// An effect with one technique of one pass; sprites drawn between Begin and End record its name.
	/// </summary>
	public class Effect
	{
		internal static Effect Active;
		internal Effect(string name) { Name = name; }
		public string Name { get; private set; }
		public EffectTechnique CurrentTechnique { get; } = new EffectTechnique();
		/// <summary>
		/// Only marks this effect as the one whose name later sprite draws record. No shader is
		/// applied, unlike XNA.
		/// </summary>
		public void Begin() { Active = this; }
		public void End() { Active = null; }
	}

	public class SpriteBatch : IDisposable
	{
		private bool begun;

		public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }
		public GraphicsDevice GraphicsDevice { get; private set; }

		public void Begin()
		{
			if (begun)
			{
				throw new InvalidOperationException("Begin cannot be called again until End has been successfully called.");
			}
			begun = true;
		}
		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { Begin(); }
		public void End()
		{
			CheckBegun();
			begun = false;
		}
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
		{
			Draw(texture, destinationRectangle, null, color);
		}
		public void Draw(Texture2D texture, Vector2 position, Color color)
		{
			Draw(texture, position, null, color);
		}
		public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
		{
			Rectangle size = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
			Record(texture, null, position, new Rectangle((int)position.X, (int)position.Y, size.Width, size.Height), sourceRectangle, color);
		}
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
		{
			Record(texture, null, new Vector2(destinationRectangle.X, destinationRectangle.Y), destinationRectangle, sourceRectangle, color);
		}
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
						 float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
		{
			// Rotation, origin, effects and layer depth are ignored here, though XNA applies them
			// when drawing.
			Draw(texture, destinationRectangle, sourceRectangle, color);
		}
		public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color,
							   float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
		{
			// Only scale is used, and only to size the recorded rectangle. Rotation, origin,
			// effects and depth are ignored, and the width comes from this stub's fixed-width font
			// measure, not from glyph widths.
			Vector2 size = spriteFont.MeasureString(text);
			Rectangle destination = new Rectangle((int)position.X, (int)position.Y, (int)(size.X * scale), (int)(size.Y * scale));
			Record(null, text.ToString(), position, destination, null, color);
		}
		public void Dispose() { }

		private void CheckBegun()
		{
			if (!begun)
			{
				throw new InvalidOperationException("Begin must be called successfully before a Draw or End can be called.");
			}
		}
		private void Record(Texture2D texture, string text, Vector2 position, Rectangle destination, Rectangle? source, Color color)
		{
			CheckBegun();
			if (texture == null && text == null)
			{
				throw new ArgumentNullException("texture");
			}
			GraphicsDevice.DrawRecord.Add(new DrawCall
			{
				Target = GraphicsDevice.TargetName, Texture = texture, Text = text, Position = position,
				Destination = destination, Source = source, Color = color, Effect = Effect.Active?.Name,
			});
		}
	}
}
