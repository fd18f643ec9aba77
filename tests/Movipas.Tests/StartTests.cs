/*
 * Runs the game from start-up through the loading screen, logo and title into the main menu. The
 * tests check the loading dots, the logo hand-off to the title, menu cursor movement and the
 * title's idle timeout against the text log. They check fade overlay alpha against the drawn
 * sprites, sampling it mid-script with Action steps that run between inputs. Two tests seed Util
 * state before Run, and the assertions read scene components and signed-in gamers after the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Movipas.Tests
{
    public class StartTests : GameRun
    {
        /// <summary>
        /// The alpha of the fade overlay drawn last frame, 0 when there is none.
        /// </summary>
        private static int FadeAlpha()
        {
            // The fade overlay is recognised as a texture one pixel wide stretched over the full
            // 1280 x 720 screen. The last such sprite is used, so the overlay drawn most recently
            // wins.
            var overlay = Drawn.LastOrDefault(d => d.Texture != null && d.Texture.Width == 1 && d.Destination.Width == 1280 && d.Destination.Height == 720);
            return overlay == null ? 0 : overlay.Color.A;
        }

        [Fact]
        public void LoadingDotsStepAndTheLogoFadesIn()
        {
            int midFade = 0;
            // The sample is taken 9 frames in, while the logo fade-in should still be partly
            // transparent. That is why the check below excludes both 0 and 255.
            string output = Run("wait 9", (Action)(() => midFade = FadeAlpha()), "wait 91");
            Assert.Contains("frame 1: \"LOADING   \"", output);
            Assert.Contains("frame 30: \"LOADING.  \"", output);
            Assert.Contains("frame 60: \"LOADING.. \"", output);
            Assert.Contains("frame 90: \"LOADING...\"", output);
            Assert.InRange(midFade, 1, 254);
            Assert.Contains("\"Logo\" #FF0000FF", output);
        }

        [Fact]
        public void TheLogoGivesWayToTheTitleAfterThreeSeconds()
        {
            bool titleEarly = true;
            string output = Run("wait 200", (Action)(() => titleEarly = TitleShown()), "wait 60");
            Assert.False(titleEarly);
            Assert.Contains("sound: Title", output);
            Assert.Contains("\"PUSH START BUTTON\"", output);

            // The title counts as shown once a TitleScene is among the game's components.
            static bool TitleShown() { return Util.SceneController.Game1.Components.OfType<Scene.TitleScene>().Any(); }
        }

        [Fact]
        public void AButtonSkipsTheLogo()
        {
            // A pressed after 40 frames brings up the title within 35 more frames, well before the
            // 200 frames the previous test shows the logo lasting.
            string output = Run("wait 40", "A", "wait 35");
            Assert.Contains("sound: Title", output);
        }

        [Fact]
        public void StartClaimsThePadAndTheMenuOpensOnTheLastLevel()
        {
            // The preset level decides which entry the menu highlights when it opens.
            Util.GameLevel = 2;
            string output = Run("wait 40", "Start", "wait 170", "Start", "wait 3");
            string title = output.Substring(output.IndexOf("sound: Title"));
            var frames = title.Split('\n').Where(line => line.StartsWith("frame")).ToList();
            Assert.Contains(frames, line => line.Contains("PUSH START BUTTON"));
            // A frame that has neither the prompt nor the menu shows the prompt blinking off
            // before the second Start.
            Assert.Contains(frames, line => !line.Contains("PUSH START BUTTON") && !line.Contains("GAME START"));
            Assert.Contains("sound: Erase", title);
            // No storage folder is created on this path, so nothing is saved or loaded here.
            Assert.False(Directory.Exists(StorageFolder));
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            string menu = Last(output, "frame");
            foreach (string entry in new[] { "GAME START(EASY)", "GAME START(MEDIUM)", "GAME START(HARD)", "MANUAL", "EXIT" })
            {
                Assert.Contains("\"" + entry + "\"", menu);
            }
            // The highlighted entry is drawn in white. Level 2 selects the third entry, HARD.
            Assert.Contains("\"GAME START(HARD)\" #FFFFFFFF", menu);
        }

        [Fact]
        public void UpAndDownMoveTheMenuCursorWithWrapAround()
        {
            string output = Run(ToMenu, "Up", "StickUp", "Down", "Down", "StickDown");
            var selected = new List<string>();
            // Consecutive matches of the same highlighted label collapse into one entry, so the
            // list records only cursor moves. From EASY, Up wraps to EXIT, StickUp goes to MANUAL,
            // Down to EXIT, Down wraps to EASY, and StickDown goes to MEDIUM.
            foreach (Match match in Regex.Matches(output, "\"([A-Z() ]+)\" #FFFFFFFF"))
            {
                if (selected.Count == 0 || selected[^1] != match.Groups[1].Value)
                {
                    selected.Add(match.Groups[1].Value);
                }
            }
            Assert.Equal(new[] { "GAME START(EASY)", "EXIT", "MANUAL", "EXIT", "GAME START(EASY)", "GAME START(MEDIUM)" }, selected);
            // Five cursor moves log five cursor sounds.
            Assert.Equal(5, Regex.Matches(output, "sound: CursorMenu").Count);
        }

        [Fact]
        public void TheTitleLeftIdleReturnsToTheLogo()
        {
            // A wait of 7150 stays short of the idle timeout, while the second run's 7250 passes
            // it. Together the two runs bracket the point where the title gives way.
            string output = Run("wait 40", "Start", "wait 70", "wait 7150");
            string title = output.Substring(output.IndexOf("sound: Title"));
            Assert.DoesNotContain("\"Logo\"", title);
            output = Run("wait 40", "Start", "wait 70", "wait 7250");
            title = output.Substring(output.IndexOf("sound: Title"));
            Assert.Contains("sound stop: Title", title);
            Assert.Contains("\"Logo\"", title);
        }

        [Fact]
        public void SceneChangesFadeOutAndIn()
        {
            var alphas = new List<int>();
            var script = new List<object> { "wait 40", "A" };
            for (int sample = 0; sample < 8; sample++)
            {
                // Eight samples 8 frames apart follow the A press. The first four fall in the
                // fade-out and the last four in the fade-in.
                script.Add("wait 8");
                script.Add((Action)(() => alphas.Add(FadeAlpha())));
            }
            int instant = -1;
            script.Add((Action)(() =>
            {
                // A fade of no length started after the fade's update still draws.
                Drawn.Clear();
                Util.FadeComponent.FadeOutStart(TimeSpan.Zero, Microsoft.Xna.Framework.Graphics.Color.Black);
                Util.FadeComponent.Draw(new GameTime(TimeSpan.Zero, TimeSpan.Zero));
                instant = FadeAlpha();
            }));
            string output = Run(script.ToArray());
            Assert.Equal(255, instant);
            // Fade-out while the logo stays, then fade-in over the title.
            Assert.True(alphas[0] < alphas[1] && alphas[1] < alphas[2] && alphas[2] < alphas[3], string.Join(",", alphas));
            Assert.True(alphas[4] > alphas[5] && alphas[5] > alphas[6] && alphas[6] > alphas[7], string.Join(",", alphas));
            // The fade-in must be finished by the last sample, leaving no overlay.
            Assert.Equal(0, alphas[7]);
            Assert.Contains("sound: Title", output);
        }
    }
}
