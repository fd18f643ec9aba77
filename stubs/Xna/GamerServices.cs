// Plain stand-in for XNA Game Studio 3.1's Microsoft.Xna.Framework.GamerServices: the sign-in
// service, the guide and the avatar renderer are not rebuilt. The game counts as not bought
// (IsTrialMode is true unless a test's own call sets SimulateTrialMode to false). Nobody is signed
// in at the start; ShowSignIn signs a local profile in on PlayerIndex.One at once. A guide box
// completes at once and is open (IsVisible) until its End call; a message box prints
// "message: TITLE | TEXT | BUTTONS" and answers with its focused button (with none if it has no
// buttons).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public enum MessageBoxIcon { Error }
	public enum GamerPresenceMode { None, AtMenu, Paused, GameOver, DifficultyEasy, DifficultyMedium, DifficultyHard }
	public enum AvatarBodyType { Female, Male }
	public enum AvatarAnimationPreset { Celebrate, Stand0, Clap, MaleSurprised, MaleCry, FemaleShocked, FemaleCry }

	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game) { }
	}

	public class GamerPresence
	{
		public GamerPresenceMode PresenceMode { get; set; }
	}

	public abstract class Gamer
	{
		public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
	}

	public class SignedInGamer : Gamer
	{
		internal SignedInGamer() { }
		public GamerPresence Presence { get; } = new GamerPresence();
		public AvatarDescription Avatar { get; } = new AvatarDescription();
	}

	public class SignedInGamerCollection
	{
		internal readonly SignedInGamer[] Gamers = new SignedInGamer[4];
		public SignedInGamer this[PlayerIndex index] { get { return Gamers[(int)index]; } }
	}

	public static class Guide
	{
		private class GuideResult : IAsyncResult
		{
			public object Result;
			public object AsyncState { get { return null; } }
			public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
			public bool CompletedSynchronously { get { return true; } }
			public bool IsCompleted { get { return true; } }
		}

		internal static readonly HashSet<IAsyncResult> Open = new HashSet<IAsyncResult>();

		public static bool SimulateTrialMode { get; set; } = true;
		public static bool IsTrialMode { get { return SimulateTrialMode; } }
		public static bool IsVisible { get { return Open.Count > 0; } }

		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			Gamer.SignedInGamers.Gamers[(int)PlayerIndex.One] ??= new SignedInGamer();
		}

		public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
													   MessageBoxIcon icon, AsyncCallback callback, object state)
		{
			Console.WriteLine("message: " + title + " | " + text.Replace("\r", "").Replace("\n", "\\n") + " | " + string.Join(", ", buttons));
			// A box with no button to focus closes with none.
			return Begin(focusButton < buttons.Count() ? focusButton : (int?)null);
		}
		public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
													   int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
		{
			return BeginShowMessageBox(title, text, buttons, focusButton, icon, callback, state);
		}
		public static int? EndShowMessageBox(IAsyncResult result) { return (int?)End(result); }

		public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
		{
			return Begin(new StorageDevice());
		}
		public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
		{
			return BeginShowStorageDeviceSelector(callback, state);
		}
		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return (StorageDevice)End(result); }

		private static IAsyncResult Begin(object result)
		{
			GuideResult asyncResult = new GuideResult { Result = result };
			Open.Add(asyncResult);
			return asyncResult;
		}
		private static object End(IAsyncResult result)
		{
			Open.Remove(result);
			return ((GuideResult)result).Result;
		}
	}

	public class AvatarDescription
	{
		internal AvatarDescription() { }
		public AvatarBodyType BodyType { get { return AvatarBodyType.Male; } }
	}

	public struct AvatarExpression { }

	/// <summary>
	/// Draws nothing: there is no renderer here.
	/// </summary>
	public class AvatarRenderer
	{
		public AvatarRenderer(AvatarDescription avatarDescription) { }
		public Matrix World { get; set; }
		public Matrix View { get; set; }
		public Matrix Projection { get; set; }
		public void Draw(IList<Matrix> bones, AvatarExpression expression) { }
	}

	/// <summary>
	/// An animation of a fixed length; Update advances its position, wrapping when looping and
	/// stopping at its end when not.
	/// </summary>
	public class AvatarAnimation
	{
		public AvatarAnimation(AvatarAnimationPreset animationPreset) { }
		public TimeSpan Length { get { return TimeSpan.FromSeconds(2); } }
		public TimeSpan CurrentPosition { get; set; }
		public ReadOnlyCollection<Matrix> BoneTransforms { get; } = new ReadOnlyCollection<Matrix>(new Matrix[0]);
		public AvatarExpression Expression { get { return new AvatarExpression(); } }
		public void Update(TimeSpan elapsedAnimationTime, bool loop)
		{
			TimeSpan position = CurrentPosition + elapsedAnimationTime;
			CurrentPosition = loop ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : (position < Length ? position : Length);
		}
	}
}
