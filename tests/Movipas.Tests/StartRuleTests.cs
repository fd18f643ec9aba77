/*
 * Unit tests for the utility types without running the game. They cover how a virtual key moves
 * through Push, Press, Release and Free and when it repeats, and how a pad state maps the left
 * stick onto four direction keys. They also check where TextData lands inside a rectangle for each
 * alignment flag and how FadeComponent reports and ends fade-ins and fade-outs. Every update
 * advances time by the same 100 ms Step, so each held state lasts a known amount of time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UtilityLibrary;
using UtilityLibrary.Input;
using Xunit;

namespace Movipas.Tests
{
    public class StartRuleTests
    {
        private static readonly TimeSpan Step = TimeSpan.FromMilliseconds(100);

        [Fact]
        public void KeyPushPressReleaseAndRepeat()
        {
            var key = new VirtualKey();
            var states = new System.Collections.Generic.List<string>();
            foreach (bool down in new[] { true, true, true, true, true, true, true, true, false, false })
            {
                // Each update advances the key's held time by 100 ms. The two false inputs give
                // Release on the first update and Free on the second.
                key.Update(down, Step);
                states.Add(key.State + (key.Repeat ? "!" : ""));
            }
            // Repeats on the push, after the 500 ms delay, then every 100 ms.
            Assert.Equal(new[] { "Push!", "Press", "Press", "Press", "Press", "Press!", "Press!", "Press!", "Release", "Free" }, states);
        }

        [Fact]
        public void TheStickReadsAsDirectionsPastTheThreshold()
        {
            var pad = new VirtualPadState();
            // Only the Y value of 0.6 passes the threshold, while the X value of 0.4 does not, so
            // Up is pushed and the other three directions stay Free. Positive Y reads as Up.
            pad.Update(new GamePadState(new Vector2(0.4f, 0.6f), Vector2.Zero, 0, 0), Step);
            Assert.True(pad.IsConnected);
            Assert.Equal(new[] { VirtualKeyState.Push, VirtualKeyState.Free, VirtualKeyState.Free, VirtualKeyState.Free },
                         new[] { pad.ThumbSticks.Left.Up.State, pad.ThumbSticks.Left.Down.State, pad.ThumbSticks.Left.Left.State, pad.ThumbSticks.Left.Right.State });
            // With both axes at -0.6, Up changes from held to Release, and Down and Left become
            // pushed together. The D-pad Up button is pressed on this same update.
            pad.Update(new GamePadState(new Vector2(-0.6f, -0.6f), Vector2.Zero, 0, 0, Buttons.DPadUp), Step);
            Assert.Equal(new[] { VirtualKeyState.Release, VirtualKeyState.Push, VirtualKeyState.Push, VirtualKeyState.Free },
                         new[] { pad.ThumbSticks.Left.Up.State, pad.ThumbSticks.Left.Down.State, pad.ThumbSticks.Left.Left.State, pad.ThumbSticks.Left.Right.State });
            // A key repeats on the update it is first pushed, so the new D-pad press reports
            // Repeat at once.
            Assert.True(pad.DPad.Up.Repeat);
            // A default GamePadState is disconnected, and the pad reports that.
            pad.Update(new GamePadState(), Step);
            Assert.False(pad.IsConnected);
        }

        [Fact]
        public void TextDataAlignsInARectangle()
        {
            SpriteFont font = new ContentManager(null, "Content").Load<SpriteFont>("Font/MediumGameFont");
            var text = new TextData(new Vector2(7, 9), font, "ABCD", Color.White);
            var rect = new Rectangle(100, 50, 400, 200);
            // "ABCD" measures 96 x 24.
            text.SetLocation(rect, TextData.PositionType.HCenter);
            // Centring horizontally gives x = 100 + (400 - 96) / 2 = 252. The y value of 9 is kept
            // from the constructor because no vertical flag was given.
            Assert.Equal(new Vector2(252, 9), text.Location);
            text.SetLocation(rect, TextData.PositionType.Left | TextData.PositionType.Top);
            Assert.Equal(new Vector2(100, 50), text.Location);
            text.SetLocation(rect, TextData.PositionType.VCenter);
            // Centring vertically gives y = 50 + (200 - 24) / 2 = 138. The x value of 100 is kept
            // from the previous call.
            Assert.Equal(new Vector2(100, 138), text.Location);
            text.SetLocation(rect, TextData.PositionType.Right | TextData.PositionType.Bottom);
            // Right and Bottom give 100 + 400 - 96 = 404 and 50 + 200 - 24 = 226.
            Assert.Equal(new Vector2(404, 226), text.Location);
            // Left|HCenter is Right and Top|VCenter is Bottom.
            text.SetLocation(rect, TextData.PositionType.Left | TextData.PositionType.HCenter | TextData.PositionType.Top | TextData.PositionType.VCenter);
            Assert.Equal(new Vector2(404, 226), text.Location);
            text.Scale = 2;
            text.SetLocation(rect, TextData.PositionType.HCenter | TextData.PositionType.VCenter);
            // At scale 2 the text measures 192 x 48, so x = 100 + (400 - 192) / 2 = 204 and y = 50
            // + (200 - 48) / 2 = 126.
            Assert.Equal(new Vector2(204, 126), text.Location);
        }

        [Fact]
        public void FadeModesAndFadeEndSteps()
        {
            var fade = new FadeComponent(new Game());
            Assert.False(fade.IsFade);
            fade.FadeInStart(TimeSpan.FromMilliseconds(150), Color.Black);
            // 100 ms into a 150 ms fade-in the fade is running but not finished. The second update
            // reaches 200 ms, which passes the length.
            fade.Update(new GameTime(Step, Step));
            Assert.True(fade.IsFade);
            Assert.False(fade.IsFadeInEnd);
            fade.Update(new GameTime(Step, Step));
            Assert.True(fade.IsFadeInEnd);
            fade.FadeEnd();
            Assert.False(fade.IsFade);

            fade.FadeOutStart(TimeSpan.FromSeconds(1), Color.Black);
            // FadeEnd on a fade-out jumps to its end state. Calling it again leaves that state in
            // place rather than clearing it.
            fade.FadeEnd();
            Assert.True(fade.IsFadeOutEnd);
            fade.FadeEnd();
            Assert.True(fade.IsFadeOutEnd);

            fade.FadeInStart(TimeSpan.FromSeconds(1), Color.Black);
            // For a fade-in, the first FadeEnd jumps to the end and the second clears the fade
            // entirely.
            fade.FadeEnd();
            Assert.True(fade.IsFadeInEnd);
            fade.FadeEnd();
            Assert.False(fade.IsFade);
        }
    }
}
