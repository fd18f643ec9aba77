/*
 * Test helpers for the game scene, plus tests of a game's start, moves, scoring, end and pause.
 * BoardRun reaches the scene's private pieces by reflection: SetBoard writes a board and
 * recomputes its connections, while Board, Connected and Avatar read state back. SetBoard and Rise
 * return Actions, so they act when the scripted run reaches them and not when the script is built.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Movipas.Scene;
using Xunit;

namespace Movipas.Tests
{
    /// <summary>
    /// A board is eight rows of five cells: "." is empty, "axy" a piece of clip a at tile (x, y).
    /// </summary>
    public abstract class BoardRun : GameRun
    {
        /// <summary>
        /// From the title menu, A starts a game, and 250 frames pass before the next command.
        /// </summary>
        protected static readonly object[] ToGame = ToMenu.Concat(new object[] { "A", "wait 250" }).ToArray();

        protected static GameScene Game { get { return Scene<GameScene>(); } }

        protected static object Call(object target, string name, params object[] args)
        {
            // Parameter types are taken from the arguments' runtime types, so a null argument
            // throws, and an int argument looks for an int parameter.
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
        }

        protected static object Get(object target, string name)
        {
            return target.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        private static Array Pieces { get { return (Array)Field(Game, "stagePieces"); } }

        /// <summary>
        /// Puts the board in place, with its connections found as the game finds them, and the
        /// next rise 10 s away.
        /// </summary>
        protected static Action SetBoard(params string[] rows)
        {
            return () =>
            {
                for (int line = 0; line < 8; line++)
                {
                    string[] cells = rows[line].Split(' ');
                    for (int column = 0; column < 5; column++)
                    {
                        object piece = Pieces.GetValue(line, column);
                        // Zeroing both timers first stops any move or erase still running on the
                        // piece from going on over the new board.
                        piece.GetType().GetProperty("RestMoveTime").SetValue(piece, TimeSpan.Zero);
                        piece.GetType().GetProperty("RestEraseTime").SetValue(piece, TimeSpan.Zero);
                        if (cells[column] == ".")
                        {
                            Call(piece, "SetEmpty");
                        }
                        else
                        {
                            // The third character is passed before the second, so "012" calls
                            // SetPiece(0, 2, 1); Board writes AnimeLocation's X then Y, which
                            // gives "012" back.
                            Call(piece, "SetPiece", cells[column][0] - '0', cells[column][2] - '0', cells[column][1] - '0');
                        }
                    }
                }
                // Connections are checked only after every cell is written, so each check sees its
                // neighbours' final contents. rows must hold eight strings of five cells each, or
                // the indexing throws.
                for (int line = 0; line < 8; line++)
                {
                    for (int column = 0; column < 5; column++)
                    {
                        Call(Game, "CheckConnect", line, column);
                    }
                }
                SetField(Game, "restAddTime", TimeSpan.FromSeconds(10));
            };
        }

        protected static string[] Board()
        {
            return Enumerable.Range(0, 8).Select(line => string.Join(" ", Enumerable.Range(0, 5).Select(column =>
            {
                object piece = Pieces.GetValue(line, column);
                var location = (Point)Get(piece, "AnimeLocation");
                // An empty cell prints ".", and a piece prints its clip, then its tile X, then its
                // tile Y, with no separators.
                return (bool)Get(piece, "IsEmpty") ? "." : (int)Get(piece, "AnimeIndex") + "" + location.X + location.Y;
            }))).ToArray();
        }

        protected static bool Connected(int line, int column)
        {
            return (bool)Get(Pieces.GetValue(line, column), "Connect");
        }

        protected static Action Rise()
        {
            // One tick left on the countdown makes the rise due at once. ARowRisesWhenNoPieceMoves
            // shows that it still waits for moving pieces.
            return () => SetField(Game, "restAddTime", TimeSpan.FromTicks(1));
        }

        protected static string Avatar()
        {
            object anime = Field(Game, "avatarAnime");
            // Matches by reference against each named avatar animation field; if none matches,
            // First throws.
            return new[] { "start", "stand", "clap", "quake", "cry" }.First(name => Field(Game, name + "AvatarAnime") == anime);
        }
    }

    public class GameTests : BoardRun
    {
        [Theory]
        [InlineData(0, "EASY", 3)]
        [InlineData(1, "MEDIUM", 4)]
        [InlineData(2, "HARD", 5)]
        public void AGameStartsAtEachLevel(byte level, string name, int clips)
        {
            Util.GameLevel = level;
            int movies = 0;
            // After 70 frames, the distinct draw targets other than the screen are counted; this
            // count must equal the clips for the level: 3, 4 or 5.
            string output = Run(ToMenu, "A", "wait 70", (Action)(() => movies = Drawn.Where(d => d.Target != "screen").Select(d => d.Target).Distinct().Count()), "wait 200");
            Assert.Contains("\"GAME START\"", output);
            Assert.Equal(clips, movies);
            Assert.Contains("\"" + name + "\" #FFFF00FF", Last(output, "frame"));
            Assert.Contains("sound: Main", output);
            Assert.Equal(0f, Util.SoundComponent.AudioEngine.GetGlobalVariable("SpeedOfSound"));
            Assert.Equal("start", Avatar());
            Assert.Equal(GamerPresenceMode.DifficultyEasy + level, Util.PlayerGamer.Presence.PresenceMode);
        }

        [Fact]
        public void APieceIsSelectedAndSwapped()
        {
            string[] board = null;
            // The cursor sits on row 4, column 2 (100), and A, Right, A swaps that cell with its
            // right neighbour (200).
            string output = Run(ToGame,
                SetBoard(". . . . .", ". . . . .", ". . . . .", ". . . . .", ". . 100 200 .", ". . 111 211 .", ". . 111 211 .", ". . 111 211 ."),
                (Action)(() => SetField(Game, "cursorLocation", new Point(2, 4))),
                "A", "Right", "A", "wait 10", (Action)(() => board = Board()));
            Assert.Equal(". . 200 100 .", board[4]);
            string sounds = string.Join(",", output.Split('\n').Where(line => line.StartsWith("sound: ")).TakeLast(3));
            Assert.Equal("sound: Select,sound: CursorGame,sound: Change", sounds);
        }

        [Fact]
        public void AnErasedClipAddsItsScore()
        {
            string[] board = null;
            // Clip 0 is whole in columns 0-1 of rows 6-7 and is erased. The 111 211 to its right
            // belongs to two clips and stays.
            string output = Run(ToGame, "wait 130",
                SetBoard(". . . . .", ". . . . .", ". . . . .", ". . . . .", ". . . . .", ". . . . .", "000 010 . . .", "001 011 111 211 ."),
                "wait 40", (Action)(() => board = Board()));
            Assert.Contains("sound: Erase", output);
            Assert.Equal(". . 111 211 .", board[7]);
            Assert.Contains("\"00001008\"", Last(output, "frame"));
            Assert.Equal("clap", Avatar());
        }

        [Fact]
        public void ARiseIntoTheTopRowEndsTheGameAndATurnsToTheTitle()
        {
            string full = "111 111 111 111 111";
            // Rows 1-7 are full and row 0 is empty, so the rise pushes pieces into the top row,
            // and the avatar cries two frames later.
            string output = Run(ToGame, SetBoard(". . . . .", full, full, full, full, full, full, full), Rise(),
                "wait 2", (Action)(() => Assert.Equal("cry", Avatar())), "wait 130", "A", "wait 40");
            Assert.Contains("\"GAME OVER\"", output);
            string over = output.Substring(output.IndexOf("sound: GameOver"));
            Assert.Contains("sound: Title", over);
        }

        [Fact]
        public void PauseThenResume()
        {
            GamerPresenceMode paused = default;
            TimeSpan before = default, during = default;
            string output = Run(ToGame, (Action)(() => before = (TimeSpan)Field(Game, "restAddTime")), "Start", "wait 30",
                (Action)(() => { paused = Util.PlayerGamer.Presence.PresenceMode; during = (TimeSpan)Field(Game, "restAddTime"); }),
                "Start", "wait 2");
            Assert.Contains("\"PAUSE\"", output);
            Assert.Contains("\"RETURN TO GAME\" #FFFFFFFF", output);
            Assert.Contains("\"GO TO TITLE\" #808080FF", output);
            Assert.Equal(GamerPresenceMode.Paused, paused);
            Assert.Equal(GamerPresenceMode.DifficultyEasy, Util.PlayerGamer.Presence.PresenceMode);
            // During the 30 paused frames the rise countdown moves by less than 20 ms. Once the
            // game resumes it falls again, and the presence goes back to the easy level.
            Assert.True(before - during < TimeSpan.FromMilliseconds(20));
            Assert.DoesNotContain("PAUSE", Last(output, "frame"));
            Assert.True((TimeSpan)Field(Game, "restAddTime") < during);
        }

        [Fact]
        public void ThePadDisconnectingPauses()
        {
            // A parameterless GamePadState is the default value, which reports IsConnected false
            // in the stub; pad one keeps that state in place of the scripted input.
            string output = Run(ToGame, (Action)(() => Microsoft.Xna.Framework.Input.GamePad.SetState(PlayerIndex.One, new Microsoft.Xna.Framework.Input.GamePadState())), "wait 2");
            Assert.Contains("\"PAUSE\"", Last(output, "frame"));
        }

        [Fact]
        public void PauseThenGoToTitle()
        {
            Microsoft.Xna.Framework.Graphics.Texture2D panel = null;
            string output = Run(ToGame, (Action)(() => panel = (Microsoft.Xna.Framework.Graphics.Texture2D)Field(Game, "panelTexture")),
                "Start", "wait 2", "Down", "A", "wait 40");
            string pause = output.Substring(output.IndexOf("\"PAUSE\""));
            Assert.Contains("\"GO TO TITLE\" #FFFFFFFF", pause);
            Assert.Contains("sound: Title", pause);
            // The game scene's own content goes with it.
            Assert.True(panel.IsDisposed);
        }
    }
}
