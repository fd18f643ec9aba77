// Plain stand-in for XNA Game Studio 3.1's XACT audio (Microsoft.Xna.Framework.Audio); the sound
// device is not rebuilt. The engine, wave and sound bank files are opened relative to the program's
// folder; a sound bank placeholder lists its cue names, one a line. A cue prints "sound: NAME" when
// it starts and "sound stop: NAME" when it is stopped; it plays until stopped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Audio
{
	public enum AudioStopOptions { AsAuthored, Immediate }

	public class AudioEngine
	{
		private readonly Dictionary<string, float> variables = new Dictionary<string, float>();
		public AudioEngine(string settingsFile) { ReadAll(settingsFile); }
		public void Update() { }
		public void SetGlobalVariable(string name, float value) { variables[name] = value; }
		public float GetGlobalVariable(string name) { return variables[name]; }
		internal static string[] ReadAll(string path)
		{
			return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, path));
		}
	}

	public class WaveBank
	{
		public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { AudioEngine.ReadAll(nonStreamingWaveBankFilename); }
	}

	public class SoundBank
	{
		private readonly HashSet<string> cueNames;
		public SoundBank(AudioEngine audioEngine, string filename)
		{
			cueNames = new HashSet<string>(AudioEngine.ReadAll(filename).Select(line => line.Trim()).Where(line => line.Length > 0));
		}
		public Cue GetCue(string name)
		{
			if (!cueNames.Contains(name))
			{
				throw new ArgumentException("The sound bank has no cue \"" + name + "\".", "name");
			}
			return new Cue(name);
		}
		public void PlayCue(string name) { GetCue(name).Play(); }
	}

	public class Cue
	{
		internal Cue(string name) { Name = name; }
		public string Name { get; private set; }
		public bool IsPlaying { get; private set; }
		public void Play()
		{
			IsPlaying = true;
			Console.WriteLine("sound: " + Name);
		}
		public void Stop(AudioStopOptions options)
		{
			IsPlaying = false;
			Console.WriteLine("sound stop: " + Name);
		}
	}
}
