/*
 * Tests high-score saving and loading, the storage component and message boxes. Some tests run the
 * game end to end, and others call Util and the components directly. SaveFile builds a save file
 * byte by byte in a fixed layout: header characters as 16-bit values, a 16-bit version, three int
 * scores, a level byte that only version 2 has, then footer characters. Saved files are compared
 * against this layout, and broken variants check that loading rejects them. The game tests turn
 * trial mode off first, because trial mode skips storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using UtilityLibrary;
using Xunit;

namespace Movipas.Tests
{
    public class StorageTests : GameRun
    {
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        /// <summary>
        /// The save file sits under the storage folder, in a subfolder named by the title.
        /// </summary>
        private string SaveFilePath { get { return Path.Combine(StorageFolder, Resources.TitleName, Resources.FileName); } }

        private static StorageComponent ConnectedStorage()
        {
            var storage = new StorageComponent(new Game());
            // After choosing a device, two updates are run before the component is handed back for
            // file access.
            storage.ShowStorageDeviceSelector(Resources.TitleName);
            storage.Update(Frame);
            storage.Update(Frame);
            return storage;
        }

        private static byte[] SaveFile(string header, ushort version, int[] scores, byte? level, string footer)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                foreach (char c in header) { writer.Write((ushort)c); }
                writer.Write(version);
                foreach (int score in scores) { writer.Write(score); }
                if (level != null) { writer.Write(level.Value); }
                foreach (char c in footer) { writer.Write((ushort)c); }
            }
            return stream.ToArray();
        }

        private byte[] Valid(ushort version = 2, int lowScore = 1, string footer = null)
        {
            // Scores are {lowScore, 2, 3}. Only versions above 1 get the level byte, set to 2.
            return SaveFile(Resources.FileHeader, version, new[] { lowScore, 2, 3 }, version > 1 ? (byte)2 : null, footer ?? Resources.FileFooter);
        }

        [Fact]
        public void AHighScoreSavedByOneRunIsShownByTheNext()
        {
            Guide.SimulateTrialMode = false;
            // The score set during the MEDIUM game must be saved when that game is left, so the
            // file exists after the first run.
            Run(ToMenu, "wait 10", "Down", "A", "wait 250",
                (Action)(() => { Util.HiScores[1] = 123456; Util.StorageComponent.DisposeStorage(); }),
                "Start", "wait 2", "Down", "A", "wait 40");
            Assert.True(File.Exists(SaveFilePath));

            Util.GameLevel = 0;
            // The second run starts from level 0 and reads level 1 back from the file before the
            // menu is used. The saved score then shows as "00123456".
            string output = Run(ToMenu, "wait 10", (Action)(() => Assert.Equal(1, Util.GameLevel)), "A", "wait 100");
            Assert.Contains("\"GAME START(MEDIUM)\" #FFFFFFFF", output);
            string game = Last(output, "frame");
            Assert.Contains("\"MEDIUM\"", game);
            Assert.Contains("\"00123456\"", game);
        }

        [Fact]
        public void TrialModeSkipsLoadingAndSaving()
        {
            // The score set here is never written, so no storage folder appears.
            string output = Run(ToMenu, "A", "wait 250", (Action)(() => Util.HiScores[0] = 123456),
                "Start", "wait 2", "Down", "A", "wait 40");
            Assert.Contains("\"PUSH START BUTTON\"", Last(output, "frame"));
            Assert.False(Directory.Exists(StorageFolder));
        }

        [Fact]
        public void AFileThatFailsToLoadDropsTheStorage()
        {
            Guide.SimulateTrialMode = false;
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFilePath));
            // A valid file missing only its last byte, which breaks loading in the game. The
            // storage is dropped and the title prompt comes back instead of the menu.
            File.WriteAllBytes(SaveFilePath, Valid().SkipLast(1).ToArray());
            string output = Run(ToMenu, "wait 10");
            Assert.False(Util.StorageComponent.IsConnected);
            Assert.DoesNotContain("GAME START", output);
            Assert.Contains("\"PUSH START BUTTON\"", output.Substring(output.IndexOf("sound: Erase")));
        }

        [Fact]
        public void HiScoresAreSavedAndLoadedInVersionTwoAndOne()
        {
            Util.StorageComponent = ConnectedStorage();
            Util.HiScores[0] = 1;
            Util.HiScores[1] = 2;
            Util.HiScores[2] = 3;
            Util.GameLevel = 2;
            Util.SaveHiScore();
            // Saving scores 1, 2, 3 at level 2 gives exactly the default Valid() bytes.
            Assert.Equal(Valid(), File.ReadAllBytes(SaveFilePath));
            Util.LoadHiScore();
            Assert.Equal(new[] { 1, 2, 3 }, Util.HiScores);
            Assert.Equal(2, Util.GameLevel);
            File.WriteAllBytes(SaveFilePath, Valid(version: 1));
            // A version 1 file has no level byte, so the scores load but the level becomes 0.
            Util.LoadHiScore();
            Assert.Equal(new[] { 1, 2, 3 }, Util.HiScores);
            Assert.Equal(0, Util.GameLevel);
        }

        [Fact]
        public void LoadHiScoreKeepsTheDefaultsForABadFile()
        {
            Util.StorageComponent = ConnectedStorage();
            var badFiles = new[]
            {
                new byte[0],
                SaveFile("XYZ" + Resources.FileHeader.Substring(3), 2, new[] { 1, 2, 3 }, 2, Resources.FileFooter),
                Valid(version: 3),
                Valid(lowScore: -1),
                Valid(lowScore: Util.MaxScore + 1),
                Valid(footer: "XYZ" + Resources.FileFooter.Substring(3)),
                Valid().Take(40).ToArray(),
            };
            foreach (byte[] bad in badFiles)
            {
                File.WriteAllBytes(SaveFilePath, bad);
                Util.LoadHiScore();
                // Each bad file leaves every score at the default, whatever the previous load left
                // behind.
                Assert.All(Util.HiScores, score => Assert.Equal(Util.DefaultHiScore, score));
            }
            // Only a version 2 file cut inside its footer gets past the size check.
            File.WriteAllBytes(SaveFilePath, Valid().SkipLast(1).ToArray());
            Assert.Throws<EndOfStreamException>(() => Util.LoadHiScore());
        }

        [Fact]
        public void StorageComponentOpensFilesInItsContainer()
        {
            // A component with no chosen device returns null instead of a stream.
            Assert.Null(new StorageComponent(new Game()).OpenFile("a", true));
            StorageComponent storage = ConnectedStorage();
            // Passing true opens the file or creates it and keeps its contents. Passing false,
            // below, truncates it to zero length.
            using (FileStream created = storage.OpenFile("a", true))
            {
                Assert.Equal(0, created.Length);
                created.Write(Encoding.ASCII.GetBytes("abc"));
            }
            using (FileStream read = storage.OpenFile("a", true))
            {
                Assert.Equal(3, read.Length);
            }
            using (FileStream written = storage.OpenFile("a", false))
            {
                Assert.Equal(0, written.Length);
            }
            var old = (StorageContainer)Field(storage, "storageContainer");
            // Choosing a device again disposes the old container. After one update the component
            // is not yet connected.
            storage.ShowStorageDeviceSelector(Resources.TitleName);
            storage.Update(Frame);
            Assert.True(old.IsDisposed);
            Assert.False(storage.IsConnected);
        }

        [Fact]
        public void AGuideBoxWaitsForTheGuideAndAClosedBoxGivesMinusOne()
        {
            var message = new MessageComponent(new Game());
            // Another box is left open, so the component's box has to wait for the guide.
            IAsyncResult other = Guide.BeginShowMessageBox("Other", "", new[] { "OK" }, 0, MessageBoxIcon.Error, null, null);
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                message.ShowMessage("Box", "text", new string[0], MessageBoxIcon.Error);
                message.Update(Frame);
                // Nothing is logged while the other box is still open.
                Assert.Equal("", output.ToString());
                Guide.EndShowMessageBox(other);
                message.Update(Frame);
                // With an empty button list, the logged line ends in an empty field after the last
                // separator.
                Assert.Equal("message: Box | text | " + Environment.NewLine, output.ToString());
                message.Update(Frame);
                Assert.True(message.IsVisible);
                message.Update(Frame);
            }
            finally
            {
                Console.SetOut(console);
            }
            // The box stays visible for one more update and then closes. With no button chosen,
            // the result is -1.
            Assert.False(message.IsVisible);
            Assert.Equal(-1, message.ResultButton);
        }
    }
}
