// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework.Content. Assets are read from
// the root folder in the program's own folder, in the plainest forms (shared/HOST.md): a texture
// is <asset>.png (only its size is read), a font <asset>.spritefont, an effect <asset>.fx and a
// SceneDataLibrary scene <asset>.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using SceneDataLibrary;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class ContentManager
	{
		private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

		public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }
		public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
		{
			ServiceProvider = serviceProvider;
			RootDirectory = rootDirectory;
		}
		public IServiceProvider ServiceProvider { get; private set; }
		public string RootDirectory { get; set; }

		public T Load<T>(string assetName)
		{
			string name = assetName.Replace('\\', '/');
			if (!loaded.TryGetValue(name, out object asset))
			{
				string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, name);
				try
				{
					asset = Read(typeof(T), path, name);
				}
				catch (IOException exception)
				{
					throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.", exception);
				}
				loaded.Add(name, asset);
			}
			return (T)asset;
		}

		public void Unload()
		{
			foreach (IDisposable asset in loaded.Values.OfType<IDisposable>())
			{
				asset.Dispose();
			}
			loaded.Clear();
		}

		private object Read(Type type, string path, string name)
		{
			if (type == typeof(Texture2D))
			{
				// A PNG header holds the width and height as big-endian integers at bytes 16 and 20.
				byte[] header = new byte[24];
				using (FileStream stream = File.OpenRead(path + ".png"))
				{
					stream.ReadExactly(header);
				}
				return new Texture2D(name, BigEndian(header, 16), BigEndian(header, 20));
			}
			if (type == typeof(SpriteFont))
			{
				XDocument font = XDocument.Load(path + ".spritefont");
				return new SpriteFont((int)font.Descendants("Size").First(), (float)font.Descendants("Spacing").First());
			}
			if (type == typeof(Effect))
			{
				File.ReadAllText(path + ".fx");
				return new Effect(name);
			}
			if (type == typeof(SceneData))
			{
				return SceneData.Load(this, path + ".xml");
			}
			throw new ContentLoadException("Error loading \"" + name + "\". " + type.Name + " is not a content type.", null);
		}

		private static int BigEndian(byte[] bytes, int offset)
		{
			return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
		}
	}
}
