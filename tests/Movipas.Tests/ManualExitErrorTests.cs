/*
 * Drives the game through input scripts run by the inherited Run helper and checks its text log
 * and drawn sprites. The tests cover three paths: paging through the manual and leaving it,
 * choosing EXIT so the process ends, and a missing title asset that ends the game with an error
 * message. The Exit test starts the built game as a separate dotnet process and feeds the script
 * through standard input. The error test moves a content file aside, so the file must be moved
 * back whatever the run does.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Movipas.Tests
{
    public class ManualExitErrorTests : GameRun
    {
        /// <summary>
        /// Builds a script step that asserts some sprite drawn so far used the named texture; the
        /// null-conditional skips sprites drawn without a texture.
        /// </summary>
        private static Action Shows(string asset)
        {
            return () => Assert.Contains(Drawn, d => d.Texture?.Name == asset);
        }

        /// <summary>
        /// Takes the last "frame" line of the log and parses the number after "frame ". If no line
        /// matches, the group value is empty and int.Parse throws.
        /// </summary>
        private static int LastFrame(string output)
        {
            return int.Parse(Regex.Match(Last(output, "frame"), "frame (\\d+)").Groups[1].Value);
        }

        [Fact]
        public void TheManualTurnsItsPagesAndReturnsToTheTitle()
        {
            // From the first menu item, two Ups wrap to EXIT and then reach MANUAL. The Shows
            // steps check which page image is drawn after each page move.
            string output = Run(ToMenu, "Up", "Up", "A", "wait 70", Shows("Manual/Stage"), "Left", "Right", Shows("Manual/GameOver"),
                "StickRight", Shows("Pause/con_front_ortho"), "Right", "StickLeft", "B", "wait 70");
            // Searching starts at the first title-music stop, so sounds and labels logged before
            // that point are not counted.
            string manual = output.Substring(output.IndexOf("sound stop: Title"));
            Assert.Contains("\"DEAD LINE\"", manual);
            Assert.Contains("\"SPEED LEVEL\"", manual);
            Assert.Contains("\"SELECT/CHANGE\"", manual);
            // Page labels repeat on every frame, so Distinct leaves one entry per page in the
            // order each page was first shown.
            var pages = Regex.Matches(manual, "\"(\\d/3)\"").Select(match => match.Groups[1].Value).Distinct().ToList();
            Assert.Equal(new[] { "1/3", "2/3", "3/3" }, pages);
            Assert.Equal(3, Regex.Matches(manual, "sound: CursorMenu").Count);
            Assert.Contains("sound: Title", manual);
        }

        [Fact]
        public void ExitEndsTheProcess()
        {
            var start = new ProcessStartInfo("dotnet", "Movipas.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using Process game = Process.Start(start);
            // Up wraps the cursor from the first entry to EXIT and A selects it. The trailing
            // waits total 1100, so a game still running would log frames far beyond the range
            // checked below.
            game.StandardInput.Write("wait 40\nStart\nwait 70\nStart\nwait 3\nUp\nA\nwait 100\nwait 1000\n");
            // Closing input marks the end of the script.
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            Assert.Equal(0, game.ExitCode);
            // An upper bound of 300 shows the process stopped soon after EXIT was chosen rather
            // than running through the rest of the script.
            Assert.InRange(LastFrame(output), 150, 300);
        }

        [Fact]
        public void AnErrorIsShownAndEndsTheGame()
        {
            string asset = Path.Combine(AppContext.BaseDirectory, "Content", "Title", "BG.png");
            // Hiding the title background makes loading "Title/BG" fail when the title scene
            // starts.
            File.Move(asset, asset + ".hidden");
            bool reachedEnd = false;
            string output;
            try
            {
                output = Run("wait 40", "Start", "wait 100", (Action)(() => reachedEnd = true));
            }
            finally
            {
                // The file is restored even if Run throws, so later tests still find the asset.
                File.Move(asset + ".hidden", asset);
            }
            Assert.Contains("message: Error | FW.Content.ContentLoadException: Error loading \"Title/BG\"", output);
            Assert.DoesNotContain("sound: Title", output);
            // The flag is set only by the last script step, so false means the run ended before
            // that step was reached.
            Assert.False(reachedEnd);
            Assert.InRange(LastFrame(output), 60, 100);
        }
    }
}
