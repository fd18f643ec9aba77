/*
 * Checks the puzzle rules by scripted runs. Each test reaches a game with ToGame and lays out a
 * board through SetBoard. It drives the cursor with input commands, then reads the game scene's
 * private fields, the pieces, the recorded draw calls or the printed sound and frame lines.
 * Actions in a script run between input commands, so a value captured in one shows the game at
 * exactly that point.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Xunit;

namespace Movipas.Tests
{
    public class GameRuleTests : BoardRun
    {
        /// <summary>
        /// One empty row of five cells; a board is eight such strings, with row 0 at the top.
        /// </summary>
        private const string Empty = ". . . . .";

        [Fact]
        public void PiecesConnectOnlyInTheirRightPlaces()
        {
            bool[] before = null;
            // Row 7 starts as clip 0 tile (0,1), clip 2, clip 0 tile (1,1), so only its first cell
            // joins the 000 above it. The cursor Point is (column, row), so A, Right, A swaps
            // cells (7,1) and (7,2) into 001 011 200: (7,1) now meets (7,0), and clip 2 stays
            // apart.
            string output = Run(ToGame,
                SetBoard(Empty, Empty, Empty, "000 110 . . .", "110 100 . . .", "100 110 . . .", "000 . . . .", "001 200 011 . ."),
                (Action)(() => before = new[] { Connected(7, 0), Connected(7, 1), Connected(7, 2) }),
                (Action)(() => SetField(Game, "cursorLocation", new Point(1, 7))), "A", "Right", "A", "wait 10");
            Assert.Equal(new[] { true, false, false }, before);
            // Row 3 mixes clips, and row 4 holds clip-1 tiles (1,0) then (0,0), the wrong way
            // round, so neither row connects; row 5 holds the same tiles in order.
            Assert.Equal(new[] { false, false }, new[] { Connected(3, 0), Connected(3, 1) });
            Assert.Equal(new[] { false, false }, new[] { Connected(4, 0), Connected(4, 1) });
            Assert.Equal(new[] { true, true, true }, new[] { Connected(5, 0), Connected(5, 1), Connected(6, 0) });
            Assert.Equal(new[] { true, true, false }, new[] { Connected(7, 0), Connected(7, 1), Connected(7, 2) });
        }

        [Fact]
        public void AClipInPlaceIsErasedWithEveryCopyAndTheColumnsPackDown()
        {
            string[] board = null;
            // Clip 0 is whole in columns 0-1 of rows 6-7, and it goes together with the lone 011
            // copy at row 6 column 4. Clip 1's top tiles are swapped, so it stays. Then the
            // columns fall: column 0 keeps 200 over 111, and column 1's 100 drops from row 3 to
            // row 7.
            string output = Run(ToGame,
                SetBoard(Empty, Empty, Empty, ". 100 . . .", "200 . . . .", "111 . . . .", "000 010 110 100 011", "001 011 101 111 211"),
                "wait 40", (Action)(() => board = Board()));
            Assert.Single(Regex.Matches(output.Substring(output.LastIndexOf("sound: Main")), "sound: Erase"));
            Assert.Equal(new[] { Empty, Empty, Empty, Empty, Empty, Empty, "200 . 110 100 .", "111 100 101 111 211" }, board);
            // The score reads 1010, two more than the 1008 that AnErasedClipAddsItsScore gets for
            // one whole clip with no extra copy.
            Assert.Contains("\"00001010\"", Last(output, "frame"));
        }

        [Fact]
        public void ARowRisesWhenNoPieceMoves()
        {
            string[] risen = null, waiting = null;
            Point cursor = default;
            // One frame after the rise is due, the swap of row 7's first two cells is still
            // moving, so nothing has risen yet (waiting). Ten frames later the swap has ended and
            // every row is one higher: 111 211 sits at row 6, a full new row fills row 7, and the
            // cursor goes from (1,7) to (1,6).
            string output = Run(ToGame,
                SetBoard(Empty, Empty, Empty, Empty, Empty, ". 200 . . .", "100 . . . .", "211 111 . . ."),
                (Action)(() => SetField(Game, "cursorLocation", new Point(0, 7))), "A", "Right", "A", Rise(), "wait 1",
                (Action)(() => waiting = Board()), "wait 10",
                (Action)(() => { risen = Board(); cursor = (Point)Field(Game, "cursorLocation"); }));
            Assert.Equal(new[] { "100 . . . .", "211 111 . . ." }, waiting.Skip(6));
            Assert.Equal(new[] { Empty, Empty, Empty, Empty, ". 200 . . .", "100 . . . .", "111 211 . . ." }, risen.Take(7));
            Assert.DoesNotContain(".", risen[7]);
            Assert.Equal(new Point(1, 6), cursor);
            Assert.Single(Regex.Matches(output, "sound: ShiftUp"));
        }

        [Fact]
        public void TheBoardShakesInTheLastTwoSecondsBeforeARise()
        {
            var quakes = new System.Collections.Generic.List<int>();
            // With 1.9 s left on the rise countdown, the game is inside its last two seconds, and
            // each of the next 20 frames records the quake offset.
            var script = ToGame.Concat(new object[] { "wait 130", SetBoard(Empty, Empty, Empty, Empty, Empty, Empty, Empty, "111 . . . ."),
                (Action)(() => SetField(Game, "restAddTime", TimeSpan.FromSeconds(1.9))) }).ToList();
            for (int frame = 0; frame < 20; frame++)
            {
                script.Add("wait 1");
                script.Add((Action)(() => quakes.Add((int)Field(Game, "quake"))));
            }
            Run(script.ToArray());
            Assert.Contains(quakes, quake => quake != 0);
            Assert.All(quakes, quake => Assert.InRange(quake, -2, 2));
            Assert.Equal("quake", Avatar());
        }

        [Fact]
        public void TheSpeedLevelGoesUpAfterItsCountOfRises()
        {
            // With one rise left before a speed-up, this single rise lifts speedLevel to 2 and
            // restarts that count at 10.
            string output = Run(ToGame, SetBoard(Empty, Empty, Empty, Empty, Empty, Empty, Empty, "111 . . . ."),
                (Action)(() => SetField(Game, "restSpeedUpCount", 1)), Rise(), "wait 1");
            Assert.Contains("sound: SpeedUp", output);
            Assert.Equal(2, Field(Game, "speedLevel"));
            Assert.Equal(10, Field(Game, "restSpeedUpCount"));
            Assert.InRange((TimeSpan)Field(Game, "restAddTime"), TimeSpan.FromSeconds(9.4), TimeSpan.FromSeconds(9.5));
            Assert.Contains("\"02\" #FFFF00FF", Last(output, "frame"));
            Assert.Contains(Drawn, d => d.Texture?.Name == "BG/Game001" && d.Effect == "Nega");
            Assert.DoesNotContain(Drawn, d => d.Texture?.Name == "Game/Hint");
        }

        [Fact]
        public void PinchMusicPlaysWhileRowTwoHoldsAPiece()
        {
            string output = Run(ToGame,
                SetBoard(Empty, Empty, Empty, "000 010 . . .", "001 011 . . .", "111 211 . . .", "111 211 . . .", "111 211 . . ."),
                Rise(), "wait 40");
            var sounds = output.Split('\n').SkipWhile(line => line != "sound: ShiftUp").Where(line => line.StartsWith("sound")).ToList();
            Assert.Equal(new[] { "sound: ShiftUp", "sound stop: Main", "sound: Pinch", "sound: Erase", "sound stop: Pinch", "sound: Main" }, sounds);
        }

        [Fact]
        public void TheScoreGrowsWithTheSpeedLevelAndStopsAtItsCap()
        {
            string block = "000 010 . . .", below = "001 011 . . .";
            // At speed level 2, the erase of one 2x2 clip scores 2016, twice the 1008 of
            // AnErasedClipAddsItsScore. From 99999000 the same erase would make 100001016, so the
            // score stops at 99999999, which also becomes the top high score.
            string output = Run(ToGame, SetBoard(Empty, Empty, Empty, Empty, Empty, Empty, block, below),
                (Action)(() => SetField(Game, "speedLevel", 2)), "wait 40",
                (Action)(() => Assert.Equal(2016, Field(Game, "score"))),
                SetBoard(Empty, Empty, Empty, Empty, Empty, Empty, block, below), (Action)(() => SetField(Game, "score", 99999000)), "wait 40");
            Assert.Equal(99999999, Field(Game, "score"));
            Assert.Equal(99999999, Util.HiScores[0]);
            Assert.Contains("\"GAME OVER\"", output);
        }

        [Fact]
        public void TheHintFliesBetweenTheCursorAndTheSample()
        {
            Rectangle start = default;
            Run(ToGame, SetBoard(Empty, Empty, Empty, Empty, "111 . . . .", Empty, Empty, "211 . . . ."),
                // No hint is tracked yet, so the one on the cursor's piece starts afresh.
                (Action)(() => { SetField(Game, "cursorLocation", new Point(0, 4)); SetField(Game, "hintAnimeIndex", -1); }), "wait 1",
                (Action)(() => start = Drawn.Single(d => d.Texture?.Name == "Game/Hint").Destination), "wait 20");
            Assert.Equal(new Rectangle(320, 360, 128, 72), start);
            Assert.Equal(new Rectangle(219, 272, 64, 36), Drawn.Single(d => d.Texture?.Name == "Game/Hint").Destination);
        }
    }
}
