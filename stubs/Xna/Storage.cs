// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework.Storage; the storage device is
// not rebuilt. The device is the folder that the environment variable XNA_STORAGE names, else
// "Storage" in the current folder; a container is a subfolder of it, made when first opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		private readonly string folder = Environment.GetEnvironmentVariable("XNA_STORAGE") ?? "Storage";
		internal StorageDevice() { }
		public bool IsConnected { get { return true; } }
		public StorageContainer OpenContainer(string titleName)
		{
			return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(folder, titleName)).FullName);
		}
	}

	public class StorageContainer : IDisposable
	{
		internal StorageContainer(string path) { Path = path; }
		public string Path { get; private set; }
		public bool IsDisposed { get; private set; }
		public void Dispose() { IsDisposed = true; }
	}
}
