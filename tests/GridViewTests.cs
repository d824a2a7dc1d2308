using System;
using System.Collections.Generic;
using System.Linq;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The grid view of a battle scene playing the battle's match-3 events (src/GridView.cs).</summary>
    public class GridViewTests : IDisposable
    {
        private const string StonePrefab = "GridViewTests/Stone";

        private BattleLocation location;

        public void Dispose()
        {
            foreach (MessageBox box in MessageBox.GetQueue())
            {
                box.Close();
            }
            Application.LevelBuilders.Remove("Battle");
            Resources.PrefabBuilders.Remove(StonePrefab);
            if (location != null)
            {
                location.Dispose();
            }
            Game.CurrentLocation = null;
            Game.Configuration = null;
        }

        [Fact]
        public void TheBattleGridShowsTheEndAfterAMoveThatLeavesGaps()
        {
            GameHost.BootWithServer();
            Resources.PrefabBuilders[StonePrefab] = root => root.AddComponent<Match3ItemView>();
            Transform stones = null;
            Application.LevelBuilders["Battle"] = () =>
            {
                GridView view = new GameObject("GridView").AddComponent<GridView>();
                view.width = 400;
                view.redStonePrefab = view.greenStonePrefab = view.blueStonePrefab = view.yellowStonePrefab = view.skullPrefab = Stone();
                view.emptyStonePrefab = view.cubeDestroyPrefab = view.crossDestroyPrefab = view.destroyAllPrefab = view.addTimePrefab = Stone();
                view.poolParent = new GameObject("Pool").transform;
                view.stones = stones = new GameObject("Stones").transform;
            };
            location = new BattleLocation { Name = LocationNames.Battle };
            location.Load(false, new BattleInfo
            {
                ClientMana = new Dictionary<BattleManaTypes, int>(),
                EnemyMana = new Dictionary<BattleManaTypes, int>(),
                EnemyPet = TypesConverter.PetDtoToEnemyPet(new PetDTO { Id = "mob", Nickname = "Mob", Genome = "_2_1_0_0" }),
                ItemsMartix = Match3RulesTests.Board("GBYS", "BYSG", "YSGB", "RRGR")
            }, true);
            Assert.True(GameHost.RunUntil(() => stones != null && stones.childCount == 16), "the grid view shows the grid");

            // The bottom row's match leaves gaps under the stones above (EmptyRowsFound); the battle then ends.
            location.Match3Controller.Swap(new Point(2, 3), new Point(3, 3));
            var end = new MessageBoxInfo("end");
            location.Match3Controller.EndGame(new Match3GameEndedEventArgs { ViewData = end, IsImpotrant = true });
            MessageBox box = null;
            Assert.True(GameHost.RunUntil(() => (box = MessageBox.GetQueue().FirstOrDefault(b => b.ViewInitializer == end)) != null));

            int exits = 0;
            EventHandler<EventArgs> exit = (sender, e) => exits++;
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

        private static GameObject Stone()
        {
            return (GameObject)Resources.Load(StonePrefab);
        }
    }
}
