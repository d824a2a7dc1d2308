/*
 * Drives the match-3 grid view through a lab mini-game round and through a battle, checking after
 * each step that the view catches up with its controller's board. Each test boots the client with
 * a server, creates a location and waits frame by frame with GameHost.RunUntil until the view
 * matches. Dispose undoes the shared statics in order: it closes queued message boxes, removes the
 * "Battle" builder, disposes the location, then clears the current location and configuration, so
 * the next test starts without them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The grid view playing the match-3 events of a lab round and of a battle (src/GridView.cs).</summary>
    public class GridViewTests : IDisposable
    {
        /// <summary>
        /// The location a test creates, kept so Dispose can dispose it; it stays null if a test
        /// fails before creating one.
        /// </summary>
        private Match3Location location;

        public void Dispose()
        {
            // Closing every queued box first keeps a test's dialogs, such as the battle's end box,
            // from carrying into the next test.
            foreach (MessageBox box in MessageBox.GetQueue())
            {
                box.Close();
            }
            Application.LevelBuilders.Remove("Battle");
            if (location != null)
            {
                location.Dispose();
            }
            Game.CurrentLocation = null;
            Game.Configuration = null;
        }

        [Fact]
        public void EachSwapOfALabRoundLeavesTheViewShowingTheBoard()
        {
            GameHost.BootWithServer();
            var lab = new LabMiniGameLocation { Name = LocationNames.LabMiniGame };
            // Assigned to the field in the same statement, so Dispose disposes the round even when
            // an assert below fails.
            Game.CurrentLocation = location = lab;
            lab.InitializeMiniGame();
            GridView view = GameHost.BuildGridView(new GameObject("GridView"));

            // Matches below the top row make the stones above fall, and new ones fill the top.
            for (int swap = 0; swap < 8; swap++)
            {
                // Waiting for the view to match the board before each swap keeps the taps from
                // landing while stones are still falling or refilling.
                Assert.True(GameHost.RunUntil(() => GameHost.ShowsTheBoard(view, lab.Match3Controller)), "the view shows the board before swap " + swap);
                // FindMove gives the two points of a matching swap on the current board; both
                // stones are tapped in order as one swap.
                Point[] move = GameHost.FindMove(GameHost.BoardOf(lab.Match3Controller));
                GameHost.TapStone(view, move[0]);
                GameHost.TapStone(view, move[1]);
            }
            Assert.True(GameHost.RunUntil(() => GameHost.ShowsTheBoard(view, lab.Match3Controller)), "the view shows the board after the last swap");
        }

        [Fact]
        public void TheBattleGridShowsTheEndAfterAMoveThatLeavesGaps()
        {
            GameHost.BootWithServer();
            GridView view = null;
            // Replaces the battle level's builder so loading the battle builds a bare grid view
            // and hands it to the test through the captured variable; view stays null until the
            // level is built, hence the null check below.
            Application.LevelBuilders["Battle"] = () => view = GameHost.BuildGridView(new GameObject("GridView"));
            var battle = new BattleLocation { Name = LocationNames.Battle };
            location = battle;
            // The bottom row RRGR holds reds at columns 0, 1 and 3; swapping (2,3) with (3,3)
            // turns it into RRRG, a three-red match.
            battle.Load(false, new BattleInfo
            {
                ClientMana = new Dictionary<BattleManaTypes, int>(),
                EnemyMana = new Dictionary<BattleManaTypes, int>(),
                EnemyPet = TypesConverter.PetDtoToEnemyPet(new PetDTO { Id = "mob", Nickname = "Mob", Genome = "_2_1_0_0" }),
                ItemsMartix = Match3RulesTests.Board("GBYS", "BYSG", "YSGB", "RRGR")
            }, true);
            // Sixteen children means one stone view per cell of the 4x4 board.
            Assert.True(GameHost.RunUntil(() => view != null && view.stones.childCount == 16), "the grid view shows the grid");

            // The red views are taken before the swap, while they still sit at (0,3), (1,3) and
            // (3,3); after the swap the red from column 3 is in column 2.
            var cells = (Match3BaseItemView[][])GameHost.GetField(view, "fieldView");
            Transform[] reds = { cells[0][3].transform, cells[1][3].transform, cells[3][3].transform };

            // The bottom row's match leaves gaps under the stones above (EmptyRowsFound), and they fall into them.
            battle.Match3Controller.Swap(new Point(2, 3), new Point(3, 3));
            Assert.True(GameHost.RunUntil(() => GameHost.ShowsTheBoard(view, battle.Match3Controller)));
            // The matched stones shrank away.
            Assert.All(reds, red => Assert.Equal(Vector3.zero, red.localScale));
            var end = new MessageBoxInfo("end");
            // The end box is found by this exact ViewInitializer reference, not by its text.
            battle.Match3Controller.EndGame(new Match3GameEndedEventArgs { ViewData = end, IsImpotrant = true });
            MessageBox box = null;
            Assert.True(GameHost.RunUntil(() => (box = MessageBox.GetQueue().FirstOrDefault(b => b.ViewInitializer == end)) != null));

            int exits = 0;
            EventHandler<EventArgs> exit = (sender, e) => exits++;
            // GameExit is static, so the handler is removed in finally to keep it from counting in
            // later tests; closing the end box must raise it exactly once.
            GridView.GameExit += exit;
            try
            {
                box.Close();
            }
            finally
            {
                GridView.GameExit -= exit;
            }
            Assert.Equal(1, exits);
        }
    }
}
