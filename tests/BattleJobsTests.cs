/*
 * Exercises the match-3 grid and the battle flow end to end inside a booted game host.
 * Match3RulesTests builds a grid from letter rows, swaps or applies a skill, drains the
 * controller's event queue and compares the events and the resulting rows. BattleJobsTests builds
 * arena, tower and battle scenes through level builders, then runs frames until conditions hold
 * while a second raw Photon client, the rival, registers, logs in and plays operations against the
 * same server. Static game state, the active rival and static event handlers are shared across
 * tests, so each class resets them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using GameServerStandIn;
using UnityEngine;
using Xunit;
using static Tests.GameHost;

namespace Tests
{
    /// <summary>
    /// The match-3 rules the battle and the lab rest on (src/match3.cs through Match3Controller on a battle
    /// location loaded offline), and the effects of the skills acting on the grid. No server.
    /// </summary>
    public class Match3RulesTests : IDisposable
    {
        // Index = Match3ItemType: None Red Green Blue Yellow Skull CubeDestroy CrossDestroy DestroyAll AddTime.
        private const string Kinds = ".RGBYScxat";

        /// <summary>
        /// The controller is the location's own, except in refill (lab) mode, where Load gives it a
        /// separate controller on the same grid.
        /// </summary>
        private BattleLocation location;
        private Match3Controller controller;

        /// <summary>
        /// Runs after every test and also at the start of each Load, so one test may load several
        /// boards in turn.
        /// </summary>
        public void Dispose()
        {
            if (location != null)
            {
                location.Dispose();
                // The lab controller is not owned by the location, so it needs its own Dispose;
                // the battle one goes with location.Dispose.
                if (controller != location.Match3Controller)
                {
                    controller.Dispose();
                }
            }
            // Game's static state would otherwise carry into the next test.
            Game.CurrentLocation = null;
            Game.Configuration = null;
        }

        [Fact]
        public void AMatchOfThreeIsRemovedAndTheStonesAboveFall()
        {
            Load("GBYS",
                 "BYSG",
                 "YSGB",
                 "RRGR");

            // Swapping the G at (2,3) with the R at (3,3) makes row 3 read RRRG: three reds at
            // columns 0 to 2 are removed and each of those columns drops one place, leaving a gap
            // on top.
            List<Match3Event> events = Swap(2, 3, 3, 3);

            Assert.Equal(Match3EventType.SwapSucceed, events[0].EventType);
            CombinationFoundEventArgs found = Assert.Single(Combinations(events));
            Assert.Equal(new[] { P(0, 3), P(1, 3), P(2, 3) }, Sorted(found.MatchList));
            // TurnCollected counts the stones removed this turn by type: the three reds.
            Assert.Equal(3, location.Match3Controller.TurnCollected[Match3ItemType.Red]);
            Assert.Equal(new[] { "...S", "GBYG", "BYSB", "YSGG" }, Rows());
            Assert.Equal(Match3EventType.TurnCompleted, events.Last().EventType);
        }

        [Fact]
        public void AMatchOfFourIsRemovedAsOneCombination()
        {
            Load("GBYS",
                 "BYSG",
                 "YSRB",
                 "RRGR");

            // Swapping (2,2) and (2,3) moves the R down, so row 3 reads RRRR; all four go as one
            // combination and every column drops by one.
            List<Match3Event> events = Swap(2, 2, 2, 3);

            Assert.Equal(4, Assert.Single(Combinations(events)).MatchList.Count);
            Assert.Equal(4, location.Match3Controller.TurnCollected[Match3ItemType.Red]);
            Assert.Equal(new[] { "....", "GBYS", "BYSG", "YSGB" }, Rows());
        }

        [Fact]
        public void AnLShapeIsRemovedAsOneCombinationOfFive()
        {
            Load("RGBY",
                 "RBYG",
                 "GRRB",
                 "RYGS");

            // After the swap column 0 reads R,R,R,G and row 2 reads R,R,R,B; the two lines share
            // (0,2), so five points come out as a single combination.
            List<Match3Event> events = Swap(0, 2, 0, 3);

            CombinationFoundEventArgs found = Assert.Single(Combinations(events));
            Assert.Equal(new[] { P(0, 0), P(0, 1), P(0, 2), P(1, 2), P(2, 2) }, Sorted(found.MatchList));
            Assert.Equal(new[] { "...Y", ".GBG", ".BYB", "GYGS" }, Rows());
        }

        [Fact]
        public void FallenStonesThatLineUpAreRemovedInTheSameTurn()
        {
            Load("SYBS",
                 "YBSY",
                 "BGGY",
                 "RRGR");

            // Row 3 becomes RRRG; after the reds go and columns 0 to 2 drop, row 3 reads B,G,G,G,
            // so the greens at columns 1 to 3 form the second combination within the same turn.
            List<Match3Event> events = Swap(2, 3, 3, 3);

            List<CombinationFoundEventArgs> found = Combinations(events);
            // After the second removal row 1 reads S..S, and the expected "..SS" shows its gaps
            // moved to the row's left end.
            Assert.Equal(2, found.Count);
            Assert.Equal(new[] { P(1, 3), P(2, 3), P(3, 3) }, Sorted(found[1].MatchList));
            Assert.Equal(3, location.Match3Controller.TurnCollected[Match3ItemType.Red]);
            Assert.Equal(3, location.Match3Controller.TurnCollected[Match3ItemType.Green]);
            // Battle mode: no refill; gaps go up, and to the left in a row.
            Assert.Equal(new[] { "....", "..SS", "YYBY", "BBSY" }, Rows());
            // Moves remain on the final board, so no NoMoreMoves event is raised.
            Assert.DoesNotContain(events, e => e.EventType == Match3EventType.NoMoreMoves);
        }

        [Fact]
        public void ASwapWithoutAMatchIsUndoneAndABoardWithoutMovesSaysSo()
        {
            Load("GBYS",
                 "BYSG",
                 "YSGB",
                 "RRGR");

            // Swapping G and B in row 0 forms no line of three, so one SwapFailed event is the
            // only result and the board is unchanged.
            List<Match3Event> failed = Swap(0, 0, 1, 0);

            Assert.Equal(Match3EventType.SwapFailed, Assert.Single(failed).EventType);
            Assert.Equal(new[] { "GBYS", "BYSG", "YSGB", "RRGR" }, Rows());

            // After the match only diagonal lines are left: no swap makes a line of three.
            List<Match3Event> events = Swap(2, 3, 3, 3);
            List<Match3EventType> types = events.Select(e => e.EventType).ToList();
            // NoMoreMoves comes just before the closing TurnCompleted.
            Assert.Equal(types.Count - 2, types.IndexOf(Match3EventType.NoMoreMoves));
            Assert.Equal(Match3EventType.TurnCompleted, types.Last());
        }

        [Fact]
        public void ACrossStoneInAMatchTakesItsRowAndColumnWithIt()
        {
            // Lab mode (refill): only the first combination is certain.
            Load(true, "GBYSG",
                       "BYBGB",
                       "YSSBY",
                       "RRGxY",
                       "GBYSG");

            // After the swap the cross stone sits at (2,3) beside the two reds, and the first
            // combination takes all of column 2 and the rest of row 3.
            List<Match3Event> events = Swap(2, 3, 3, 3);

            // Five points of column 2 plus the four other points of row 3: nine in all, the
            // cross's own cell counted once.
            Point[] expected = Enumerable.Range(0, 5).Select(row => P(2, row))
                .Concat(new[] { 0, 1, 3, 4 }.Select(col => P(col, 3))).ToArray();
            Assert.Equal(Sorted(expected), Sorted(Combinations(events)[0].MatchList));
            // In refill mode new stones fill the gaps, so no empty cell is left.
            Assert.Contains(events, e => e.EventType == Match3EventType.StonesAdded);
            Assert.DoesNotContain(Rows(), row => row.Contains('.'));
        }

        [Fact]
        public void BoardsWiderOrTallerThanSquareAreMatchedAndSearchedForMoves()
        {
            Load("GBYSG",
                 "BYSGB",
                 "RRGRY");
            // Swapping (2,2) and (3,2) makes the bottom row RRRGY; the three reds go and columns 0
            // to 2 drop one place.
            List<Match3Event> wide = Swap(2, 2, 3, 2);
            Assert.Equal(new[] { P(0, 2), P(1, 2), P(2, 2) }, Sorted(Assert.Single(Combinations(wide)).MatchList));
            Assert.Equal(new[] { "...SG", "GBYGB", "BYSGY" }, Rows());
            Assert.DoesNotContain(wide, e => e.EventType == Match3EventType.NoMoreMoves);
            // The square counts fit a 3×3 block around the point without the point itself: at
            // (4,1) on a five-wide board only columns 3 and 4 exist, 6 cells minus the centre
            // gives 5.
            Assert.Equal(5, Combinations(UseSkill("skill_square", P(4, 1)))[0].MatchList.Count);

            // The same board turned on its side.
            Load("GBR", "BYR", "YSG", "SGR", "GBY");
            // Column 2 becomes R,R,R,G,Y after the swap, so the three reds at rows 0 to 2 match
            // vertically.
            List<Match3Event> tall = Swap(2, 2, 2, 3);
            Assert.Equal(new[] { P(2, 0), P(2, 1), P(2, 2) }, Sorted(Assert.Single(Combinations(tall)).MatchList));
            // The three emptied cells end up at the left of their rows, as in the battle-mode
            // rule.
            Assert.Equal(new[] { ".GB", ".BY", ".YS", "SGG", "GBY" }, Rows());
            Assert.DoesNotContain(tall, e => e.EventType == Match3EventType.NoMoreMoves);
            // Fifteen is every cell of the 3×5 grid, the three empty cells included.
            Assert.Equal(15, Combinations(UseSkill("skill_clean_field", null))[0].MatchList.Count);
        }

        [Fact]
        public void EachSkillEffectActsOnTheGrid()
        {
            string[] board = { "RGBYS", "GBYSR", "BYSRG", "YSRGB", "SRGBY" };

            Load(board);
            // A plain strike gives no grid events at all.
            Assert.Empty(UseSkill("skill_strike", null));

            Load(board);
            // Cross on (2,2) of 5×5: five in the row plus five in the column, the centre counted
            // once, gives 9.
            Assert.Equal(9, Combinations(UseSkill("skill_cross", P(2, 2)))[0].MatchList.Count);

            Load(board);
            // Square on (2,2): the 3×3 block minus its centre gives 8.
            Assert.Equal(8, Combinations(UseSkill("skill_square", P(2, 2)))[0].MatchList.Count);

            Load(board);
            // The board has one S in each row, so five skulls are counted.
            Assert.Equal(5, Combinations(UseSkill("skill_skull_purge", null))[0].ObjectsCount[Match3ItemType.Skull]);

            Load(board);
            List<Match3Event> cleaned = UseSkill("skill_clean_field", null);
            // Every one of the 25 cells is taken and the emptied board has no move left.
            Assert.Equal(25, Combinations(cleaned)[0].MatchList.Count);
            Assert.Contains(cleaned, e => e.EventType == Match3EventType.NoMoreMoves);
            Assert.All(Rows(), row => Assert.Equal(".....", row));

            Load(board);
            // Each row holds one G; all five become red, reported in one ItemsReplaced event.
            List<Match3Event> swapped = UseSkill("skill_swap_colors", null);
            var replaced = (ItemsReplacedEventArgs)swapped[0].EventArgs;
            Assert.Equal(Match3ItemType.Red, replaced.NewItemType);
            Assert.Equal(5, replaced.Points.Count);
            Assert.DoesNotContain(Rows(), row => row.Contains('G'));

            Load(board);
            int added = 0;
            // AddTime is a static event, so the handler is removed in finally; a failing assert
            // would otherwise leave it attached for later tests.
            EventHandler<AddTimeEventArgs> onAddTime = (s, e) => added += e.Seconds;
            Match3Controller.AddTime += onAddTime;
            try
            {
                Assert.Empty(UseSkill("skill_extra_time", null));
            }
            finally
            {
                Match3Controller.AddTime -= onAddTime;
            }
            // The extra-time skill raises AddTime for 10 seconds and puts nothing in the grid's
            // queue.
            Assert.Equal(10, added);
        }

        [Fact]
        public void PassiveSkillEffectsChangeThePetsStats()
        {
            // Only the pet and configuration are needed here, without any location or board.
            GameHost.Reset();
            Game.Configuration = new GameConfiguration();
            PlayerPet pet = TypesConverter.PetDtoToPlayerPet(new PetDTO { Id = "pet", Nickname = "Pet", Genome = "_1_1_1_0" });
            try
            {
                var context = new ContextData();
                context.Set("PlayerPet", pet);
                // Baselines taken before the skills, so the assertions check only their deltas.
                float health = pet.HealthWithEffects;
                float attack = pet.AttackWithEffects;

                foreach (Skill skill in new[] { SkillFactory.CreateSkill("skill_vitality", 2), SkillFactory.CreateSkill("skill_strength", 1) })
                {
                    Assert.True(skill.CanApply(context), skill.Id);
                    skill.Apply(context);
                }

                // Vitality at level 2 adds 20 health, strength at level 1 adds 2 attack.
                Assert.Equal(health + 20, pet.HealthWithEffects);
                Assert.Equal(attack + 2, pet.AttackWithEffects);
                // Armor is refused on this pet and context.
                Assert.False(SkillFactory.CreateSkill("skill_armor", 1).CanApply(context));
            }
            finally
            {
                pet.Dispose();
            }
        }

        private void Load(params string[] rows)
        {
            Load(false, rows);
        }

        /// <summary>
        /// A battle location loaded as LobbyController loads it (offline: no strategy is reached here); the lab's
        /// refill mode gets a controller of its own on the same grid.
        /// </summary>
        private void Load(bool fallDown, params string[] rows)
        {
            // Clears any earlier board and static game state before booting again.
            Dispose();
            GameHost.Boot();
            Engine.RunFrames(2);
            Game.Configuration = new GameConfiguration();
            location = new BattleLocation { Name = LocationNames.Battle };
            var info = new BattleInfo
            {
                ClientMana = new Dictionary<BattleManaTypes, int>(),
                EnemyMana = new Dictionary<BattleManaTypes, int>(),
                EnemyPet = TypesConverter.PetDtoToEnemyPet(new PetDTO { Id = "mob", Nickname = "Mob", Genome = "_2_1_0_0" }),
                ItemsMartix = Board(rows)
            };
            location.Load(false, info, true);
            // The lab mode gets its own controller with refill over the location's grid; battle
            // mode uses the location's controller.
            controller = fallDown ? new Match3Controller(new BattleController(), location.Grid, true, true) : location.Match3Controller;
        }

        private List<Match3Event> Swap(int x1, int y1, int x2, int y2)
        {
            controller.Swap(P(x1, y1), P(x2, y2));
            // Swap does its work at once and queues events; draining them gives the whole turn in
            // order.
            return Drain(controller);
        }

        /// <summary>As BattleController.ApplySkill does with a skill the server reports used.</summary>
        private List<Match3Event> UseSkill(string id, Point? point)
        {
            var context = new ContextData();
            // Only targeted skills such as cross and square get a Point; the others work without
            // one.
            if (point.HasValue)
            {
                context.Set("Point", point.Value);
            }
            context.Set("Location", location);
            Skill skill = SkillFactory.CreateSkill(id, 1);
            Assert.True(skill.CanApply(context), id);
            skill.Apply(context);
            // Skills always act through the location's battle controller, never the lab one.
            return Drain(location.Match3Controller);
        }

        private string[] Rows()
        {
            Match3Item[][] grid = location.Grid;
            // The grid is column-major, so the row count is the length of a column.
            var rows = new string[grid[0].Length];
            for (int row = 0; row < rows.Length; row++)
            {
                // Each cell's type index picks its letter from Kinds; an empty cell shows as '.'.
                rows[row] = new string(grid.Select(column => Kinds[(int)column[row].Type]).ToArray());
            }
            return rows;
        }

        internal static Match3Item[][] Board(params string[] rows)
        {
            // Width comes from the first row; every row is assumed as long.
            var grid = new Match3Item[rows[0].Length][];
            for (int col = 0; col < grid.Length; col++)
            {
                grid[col] = new Match3Item[rows.Length];
                for (int row = 0; row < rows.Length; row++)
                {
                    // Column col, row row takes the letter at rows[row][col]; a letter missing
                    // from Kinds gives index -1.
                    grid[col][row] = new Match3Item(col, row, (Match3ItemType)Kinds.IndexOf(rows[row][col]));
                }
            }
            return grid;
        }

        internal static List<Match3Event> Drain(Match3Controller controller)
        {
            var events = new List<Match3Event>();
            // GetNextEvent returns null once the queue is empty, which ends the loop.
            for (Match3Event e = controller.GetNextEvent(); e != null; e = controller.GetNextEvent())
            {
                events.Add(e);
            }
            return events;
        }

        private static List<CombinationFoundEventArgs> Combinations(List<Match3Event> events)
        {
            return events.Where(e => e.EventType == Match3EventType.CombinationFound).Select(e => (CombinationFoundEventArgs)e.EventArgs).ToList();
        }

        private static Point[] Sorted(IEnumerable<Point> points)
        {
            // Ordering by x then y lets match lists be compared regardless of the order the
            // controller found them in.
            return points.OrderBy(p => p.x).ThenBy(p => p.y).ToArray();
        }

        private static Point P(int x, int y)
        {
            return new Point(x, y);
        }
    }

    /// <summary>
    /// Arena, tower and battles against the server stand-in: the game is one client, the opponent a raw Photon
    /// peer that plays the other side's operations. Scenes are built as the scene files would give them.
    /// </summary>
    public class BattleJobsTests : IDisposable
    {
        /// <summary>
        /// Static so the static Run helper can service the rival's peer each frame; set by the
        /// Rival constructor.
        /// </summary>
        private static Rival active;
        private Rival rival;
        private UITowerController towerView;
        private GridView view;
        /// <summary>
        /// Counts grids generated during the test, used to show the server sent a fresh board.
        /// </summary>
        private int grids;
        /// <summary>
        /// The view data of the battle's end dialog, filled in by Ended.
        /// </summary>
        private MessageBoxViewData ending;

        /// <summary>
        /// Counts BattleObjectsCollected events; a rise after a move means the move was answered.
        /// </summary>
        private int collected;

        public BattleJobsTests()
        {
            // Both events are static, so each test instance subscribes here and unsubscribes in
            // Dispose to keep counts from leaking between tests.
            Match3Controller.GridGenerated += OnGridGenerated;
            BattleController.BattleObjectsCollected += OnCollected;
        }

        private void OnCollected(object sender, BattleObjectsCollectedEventArgs e)
        {
            collected++;
        }

        public void Dispose()
        {
            Match3Controller.GridGenerated -= OnGridGenerated;
            BattleController.BattleObjectsCollected -= OnCollected;
            CloseMessageBoxes();
            if (rival != null)
            {
                // Disconnecting lets the server drop the rival before the host is reset.
                rival.Peer.Disconnect();
            }
            // Clearing the static reference stops later Run calls from servicing a dead peer.
            active = null;
            LeaveLocation();
            foreach (string level in new[] { "Arena", "Tower", "Battle" })
            {
                // Removing the builders stops the next test from loading these scenes by accident.
                Application.LevelBuilders.Remove(level);
            }
            GameHost.Reset();
            Resources.PlaceholderTypes.Remove("Tower/");
            Resources.PlaceholderTypes.Remove("Arena/Background");
            DropPet();
        }

        [Fact]
        public void ArenaFindsAnotherPetAndInvitesIt()
        {
            EnterArena();
            var lobby = (ArenaLobbyView)UnityEngine.Object.FindObjectOfType(typeof(ArenaLobbyView));
            var arena = (UIArenaController)UnityEngine.Object.FindObjectOfType(typeof(UIArenaController));

            arena.FindNext();
            // FindNext asks the server for an opponent; the lobby fills in enemy once the answer
            // arrives, and the only other player is the rival.
            Assert.True(Run(() => lobby.enemy != null));
            Assert.Equal(rival.Pet.Nickname, lobby.userName.Text);
            Assert.Equal(rival.UserId, lobby.enemy.UserId);
            Assert.Equal(0, lobby.lastPageIndex);

            arena.FightWithRandomPet();
            // The client's invitation reaches the rival as DecideStartBattle, carrying the
            // client's own pet.
            EventData invitation = rival.WaitEvent(Event("DecideStartBattle"));
            Assert.Equal(Game.MyPet.Id, ((PetDTO)invitation.Parameters[ParameterCode.PetInfo]).Id);
            // While waiting, the client shows a confirm box with a countdown and disables the
            // fight button.
            MessageBox countdown = WaitBox<MessageBoxConfirm>();
            Assert.StartsWith(LocalizedData.GetString("Code.LobbyController.RequestSent"), Shown(countdown));
            Assert.False(lobby.fightButton.controlIsEnabled);

            // The rival declines: the client shows BattleDeclined, re-enables the button and the
            // countdown box leaves the queue.
            rival.Send(OperationCodes.AnswerInvitation, ParameterCode.Response, false);

            Assert.Equal(LocalizedData.GetString("Code.LobbyController.BattleDeclined"), Shown(WaitBox<MessageBoxInfo>()));
            Assert.True(lobby.fightButton.controlIsEnabled);
            Assert.True(Run(() => !MessageBox.GetQueue().Contains(countdown)));
        }

        [Fact]
        public void ArenaRefusesWithoutEnergyOrWhenTheOtherPetIsAway()
        {
            EnterArena();
            var lobby = (ArenaLobbyView)UnityEngine.Object.FindObjectOfType(typeof(ArenaLobbyView));
            var arena = (UIArenaController)UnityEngine.Object.FindObjectOfType(typeof(UIArenaController));
            arena.FindNext();
            Assert.True(Run(() => lobby.enemy != null));

            // With no energy the fight is not sent; the client offers to buy energy at the billing
            // price.
            Game.MyPet.Energy = 0;
            arena.FightWithRandomPet();
            Assert.Equal(string.Format(LocalizedData.GetString("Code.PurchaseManager.RestoreEnergy"),
                new Money(Game.Configuration.BillingConfig.EnergyCostReal, 0)), Shown(WaitBox<MessageBoxConfirm>()));
            CloseMessageBoxes();

            Game.MyPet.Energy = Game.MyPet.MaxEnergyWithEffects;
            // The rival goes offline; waiting on the server's IsOnline makes sure the next
            // invitation meets an offline user.
            rival.Peer.Disconnect();
            Assert.True(Run(() => !GameHost.Server.Store.FindById(rival.UserId).IsOnline));
            arena.FightWithRandomPet();

            Assert.Equal(LocalizedData.GetString("Code.BattleStrategy.UserUnavailable"), Shown(WaitBox<MessageBoxInfo>()));
            // The refusal happens without the rival receiving anything.
            Assert.Empty(rival.Events);
        }

        [Fact]
        public void AnAcceptedInvitationStartsTheBattleFromEachSidesView()
        {
            EnterArena();
            int energy = Game.MyPet.Energy;

            // The rival invites the client by its user id; the client shows a confirmation with
            // the rival's nickname.
            rival.Send(OperationCodes.InviteToBattle, ParameterCode.UserName, MyUserId());
            MessageBox question = WaitBox<MessageBoxConfirm>();
            Assert.Equal(string.Format(LocalizedData.GetString("Code.LobbyController.BattleConfirmation"), rival.Pet.Nickname, 1), Shown(question));
            Press(question, "yesButton");

            BattleLocation battle = WaitBattle();
            EventData confirmed = rival.WaitEvent(Event("StartBattleConfirmed"));
            var state = (BattleStateDTO)confirmed.Parameters[ParameterCode.BattleState];
            // The rival's own confirmation says it is the client's turn from its side, so the game
            // sees the turn as the enemy's.
            Assert.True((bool)confirmed.Parameters[ParameterCode.IsClientTurn]);
            Assert.False(battle.IsClientTurn);
            Assert.Equal(rival.Pet.Nickname, battle.BattleInfo.EnemyPet.Name);
            Assert.Equal(Game.MyPet.Id, state.EnemyPet.Id);
            // Both sides see the same 6×6 board: the server's grid, rebuilt by CreateMatch3Grid,
            // matches the location's stones type by type.
            Assert.Equal(6, battle.Grid.Length);
            Assert.Equal(TypesConverter.CreateMatch3Grid(state.Match3Grid, 6, 6).SelectMany(column => column.Select(item => item.Type)),
                battle.Grid.SelectMany(column => column.Select(item => item.Type)));
            // Starting a battle costs BattleEnergyFlow[0] energy.
            Assert.Equal(energy - Game.Configuration.LevelDependentStatsConfig.BattleEnergyFlow[0], Game.MyPet.Energy);
        }

        [Fact]
        public void ADeclinedOrUnaffordableInvitationIsRejected()
        {
            EnterArena();

            rival.Send(OperationCodes.InviteToBattle, ParameterCode.UserName, MyUserId());
            MessageBox question = WaitBox<MessageBoxConfirm>();
            // Declining answers the rival with StartBattleRejected and closes the question box.
            Press(question, "noButton");
            rival.WaitEvent(Event("StartBattleRejected"));
            Assert.Equal(LocalizedData.GetString("Code.LobbyController.BattleDeclined"), Shown(WaitBox<MessageBoxInfo>()));
            Assert.DoesNotContain(question, MessageBox.GetQueue());
            CloseMessageBoxes();
            // The lobby forgets the rejection after 1.5 s.
            float rejectedAt = Time.time;
            Assert.True(Run(() => Time.time > rejectedAt + 2f));

            // With no energy, even accepting is rejected to the rival, the energy offer is shown
            // and no battle location opens.
            Game.MyPet.Energy = 0;
            rival.Send(OperationCodes.InviteToBattle, ParameterCode.UserName, MyUserId());
            Press(WaitBox<MessageBoxConfirm>(), "yesButton");
            rival.WaitEvent(Event("StartBattleRejected"));
            Assert.Equal(string.Format(LocalizedData.GetString("Code.PurchaseManager.RestoreEnergy"),
                new Money(Game.Configuration.BillingConfig.EnergyCostReal, 0)), Shown(WaitBox<MessageBoxConfirm>()));
            Assert.Null(Game.CurrentLocation as BattleLocation);
        }

        [Fact]
        public void ATowerFloorStartsABattleWithItsMobThatIsWonAndSaved()
        {
            UITowerController tower = EnterTower();
            int energy = Game.MyPet.Energy;

            // Going up one floor selects the second mob in the configuration.
            tower.UpButtonPressed();
            Assert.Equal(Game.Configuration.MobsConfig.Mobs[1].Name, tower.mobName.Text);
            tower.MobFight();

            BattleLocation battle = WaitBattle();
            // Starting the fight saves the floor number, 2, under TowerLevelKey.
            Assert.Equal(2, PlayerPrefs.GetInt("TowerLevelKey", 0));
            // A tower fight charges the tower cost and the battle cost together.
            int cost = Game.Configuration.LevelDependentStatsConfig.TowerEnergyFlow[0] + Game.Configuration.LevelDependentStatsConfig.BattleEnergyFlow[0];
            Assert.Equal(energy - cost, Game.MyPet.Energy);
            Assert.Equal(Gender.Mob, battle.BattleInfo.EnemyPet.Gender);
            Assert.True(battle.IsClientTurn);

            // The mob is played to the end with the client moving first.
            int moves = PlayToTheEnd(battle);

            // Against this mob the client needs ten moves, ends at 10 health and earns 10
            // experience.
            Assert.Equal(10, moves);
            Assert.Equal(10, battle.BattleInfo.ClientHealth);
            AssertWon(10);
            Assert.Equal(LocalizedData.GetString("Code.BattleController.YouWonAndGet"), ending.Text);
        }

        [Fact]
        public void TheTowerRefusesAFightWithoutEnergy()
        {
            UITowerController tower = EnterTower();
            Game.MyPet.Energy = 0;

            tower.MobFight();

            Assert.Equal(string.Format(LocalizedData.GetString("Code.PurchaseManager.RestoreEnergy"),
                new Money(Game.Configuration.BillingConfig.EnergyCostReal, 0)), Shown(WaitBox<MessageBoxConfirm>()));
            Assert.False(PlayerPrefs.HasKey("TowerLevelKey"));
            Assert.False(GameHost.Server.IsInBattle(MyUserId()));
        }

        [Fact]
        public void APvpBattleIsWonMoveByMoveAndTheWinnerJoinsTheTopList()
        {
            // The client invites and the rival accepts, which gives the client the first turn.
            BattleLocation battle = StartPvp(true);
            Assert.True(battle.IsClientTurn);
            // The inviter's waiting dialog went with the lobby.
            Assert.Empty(MessageBox.GetQueue());

            PlayToTheEnd(battle);

            // At least one grid generation shows that a board without moves was replaced by the
            // server's next one.
            Assert.True(grids > 0, "a board with no move left was followed by the server's next grid");
            AssertWon(10);
            Assert.Equal(LocalizedData.GetString("Code.BattleController.YouWonAndGet"), ending.Text);
            // The rival is told who won through PlayerWinBattle, with the client's pet as sender.
            EventData lost = rival.WaitEvent(Event("PlayerWinBattle"));
            Assert.Equal(Game.MyPet.Id, lost.Parameters[ParameterCode.SenderId]);
            Assert.Equal(0, battle.BattleInfo.EnemyHealth);

            ((UIBattleController)UnityEngine.Object.FindObjectOfType(typeof(UIBattleController))).BackButton();

            // Back in the arena the top-ten list shows one item, built from the player's own item
            // prefab.
            Assert.True(Run(() => TopTenItems().Length == 1));
            TopTenItemView mine = TopTenItems()[0];
            Assert.StartsWith("myListItemPrefab", mine.name);
            Assert.Equal(Game.MyPet.Name, mine.nickname.Text);
        }

        [Fact]
        public void APvpBattleIsLostWhenTheOtherSideHitsFirst()
        {
            BattleLocation battle = StartPvp(false);
            int money = Game.MyPet.Balance.Virtual;

            // The rival's stones elixir: 2 mana of each colour, in its own stats and on the client's screen.
            lock (GameHost.Server.SyncRoot)
            {
                // The rival's chest gets the elixir on the server first, so its use is allowed.
                Store.AddToChest(GameHost.Server.Store.FindById(rival.UserId).Pet, "elixir_stones", 1);
            }
            rival.Send(OperationCodes.UseElixir, ParameterCode.ItemId, "elixir_stones");
            // The server reports the rival's new stats in ItemUsedEvent: 2 red, 2 green and 2 blue
            // mana.
            FighterStatsDTO stats = ((UseBattleItemDTO)rival.WaitEvent(Event("ItemUsedEvent")).Parameters[ParameterCode.UseItemInfo]).ClientStats;
            Assert.Equal(new[] { 2, 2, 2 }, new[] { stats.RedStones, stats.GreenStones, stats.BlueStones });
            var ui = (UIBattleController)UnityEngine.Object.FindObjectOfType(typeof(UIBattleController));
            // The client's battle UI shows the same mana for the enemy.
            Assert.True(Run(() => ui.enemyRedManaLabel.Text == "2" && ui.enemyGreenManaLabel.Text == "2" && ui.enemyBlueManaLabel.Text == "2"));

            // The rival invited, so it moves first; playing the same first-found moves ends with
            // the client at 0 health.
            PlayToTheEnd(battle);

            var box = Assert.IsType<MessageBoxInfo>(ending);
            Assert.Equal(string.Format(LocalizedData.GetString("Code.BattleController.YouveLostBattle"), rival.Pet.Nickname), box.Text);
            Assert.Equal(0, battle.BattleInfo.ClientHealth);
            // A lost battle leaves the client's virtual money unchanged.
            Assert.Equal(money, Game.MyPet.Balance.Virtual);
        }

        [Fact]
        public void SkillsAndElixirsAreUsedThroughTheServerAndActOnTheGrid()
        {
            UITowerController tower = EnterTower();
            lock (GameHost.Server.SyncRoot)
            {
                PetDTO stored = GameHost.Server.Store.FindByPetId(Game.MyPet.Id).Pet;
                // The skill and the elixir are added on the server and on the client, so both
                // sides agree on what the pet owns.
                stored.Skills.Add(new SkillDTO { Id = "skill_clean_field", Level = 1 });
                Store.AddToChest(stored, "elixir_health", 1);
            }
            Game.MyPet.LearnedSkills.Learn(SkillFactory.CreateSkill("skill_clean_field", 1));
            Game.MyPet.Chest.AddItem(ItemsFactory.GetChestItemByID("elixir_health"), 1);
            tower.MobFight();
            BattleLocation battle = WaitBattle();
            // Two power views appear in the battle: one for the skill, one for the elixir.
            Assert.True(Run(() => PowerViews().Count == 2));
            PowerView skill = PowerViews()["skill_clean_field"];
            PowerView elixir = PowerViews()["elixir_health"];

            // No mana yet: the skill is refused on the client.
            Assert.False(skill.controlIsEnabled);
            // Clicking a disabled skill explains the missing mana instead of sending it.
            skill.Click();
            Assert.Equal(string.Format(LocalizedData.GetString("Code.ActiveSkillsController.NeedMana"), "Clean field"), Shown(WaitBox<MessageBoxInfo>()));
            CloseMessageBoxes();

            // Each move gives one mana of each colour; two moves pay for the skill (2, 2, 2).
            PlayMoves(battle, 2);
            Assert.True(Run(() => skill.controlIsEnabled));
            // A reference to the current board; the skill replaces it with a new grid object.
            Match3Item[][] before = BoardOf(battle.Match3Controller);
            skill.Tap();
            // The field is cleaned on the server and a new grid arrives, then the grid view shows
            // it.
            Assert.True(Run(() => BoardOf(battle.Match3Controller) != before && ShowsTheBoard(view, battle.Match3Controller)), "a new grid after the field was cleaned");
            Assert.Equal(0, battle.BattleInfo.ClientMana[BattleManaTypes.Red]);
            // The old board is left with every cell emptied, and the skill's mana is spent.
            Assert.All(before, column => Assert.All(column, item => Assert.Equal(Match3ItemType.None, item.Type)));
            Assert.False(skill.controlIsEnabled);

            int health = battle.BattleInfo.ClientHealth;
            Assert.True(elixir.controlIsEnabled);
            elixir.Tap();
            // The health elixir adds 30 health once the server answers.
            Assert.True(Run(() => battle.BattleInfo.ClientHealth == health + 30));
            Assert.Empty(Game.MyPet.Chest.Elixirs);
            lock (GameHost.Server.SyncRoot)
            {
                User me = GameHost.Server.Store.FindByPetId(Game.MyPet.Id);
                Assert.Equal(0, Store.ChestCount(me.Pet, "elixir_health"));
                // The server's chest no longer holds the elixir and the local save carries the
                // server's timestamp.
                Assert.Equal(me.Timestamp, SavesManager.PetSaveData.Timestamp);
            }
        }

        [Fact]
        public void TheOpponentLeavingWinsTheBattleAndLosingTheConnectionLeavesIt()
        {
            StartPvp(true);
            // The rival leaving mid-battle counts as the client's win.
            rival.Peer.Disconnect();
            Assert.True(Run(Ended));
            AssertWon(10);
            Assert.Equal(string.Format(LocalizedData.GetString("Code.BattleController.OpponetnLeftYouWin"), rival.Pet.Nickname), ending.Text);

            // A fresh rival for the second battle; its constructor also makes it the active peer.
            rival = new Rival(GameHost.Server.Port);
            ((UIBattleController)UnityEngine.Object.FindObjectOfType(typeof(UIBattleController))).BackButton();
            // The arena is still loaded after BackButton, so StartPvp skips entering it.
            StartPvp(true, false);
            // The server drops the client's own connection; the client goes back to the arena and
            // the rival is told its opponent went offline.
            Assert.True(GameHost.Server.DropConnection(MyUserId()));

            Assert.True(Run(() => Game.CurrentLocation is ArenaLocation));
            Assert.Equal(rival.Pet.Id, rival.WaitEvent(Event("EnemyPetOfflineInBattle")).Parameters[ParameterCode.SenderId]);
            Assert.False(GameHost.Server.IsInBattle(MyUserId()));
        }

        [Fact]
        public void BattleMessagesGoBothWays()
        {
            StartPvp(true);
            var ui = (UIBattleController)UnityEngine.Object.FindObjectOfType(typeof(UIBattleController));

            // SendMessage opens the on-screen keyboard; setting text and done on the last keyboard
            // completes the typing.
            ui.SendMessage();
            TouchScreenKeyboard.Last.text = "good luck";
            TouchScreenKeyboard.Last.done = true;
            Assert.Equal("good luck", rival.WaitEvent(Event("BattleMessageReceive")).Parameters[ParameterCode.String]);

            rival.Send(OperationCodes.BattleMessage, ParameterCode.String, "thanks");
            Assert.True(Run(() => ui.textMessageLabel.Text == "thanks"));
        }



        #region Helpers

        // The client's event codes (the server stand-in compiles the same class, so the name is taken by both).
        private static byte Event(string name)
        {
            // Looks up the constant by name in the server's assembly and reads it by reflection;
            // an unknown name makes GetField return null and the call throw.
            return Convert.ToByte(typeof(PhotonServer).Assembly.GetType("games.BattleForNiria.Client.Networking.EventCodes").GetField(name).GetValue(null));
        }

        /// <summary>Frames of the game, with the rival's peer served, until the condition holds.</summary>
        private static bool Run(Func<bool> condition)
        {
            // Each frame serves the rival's Photon peer first, so its operations are sent and its
            // responses and events are dispatched before the condition is checked.
            return GameHost.RunUntil(() =>
            {
                if (active != null)
                {
                    active.Peer.Service();
                }
                return condition();
            });
        }

        private string MyUserId()
        {
            // The server's store is read under its SyncRoot, as every store access in these tests
            // is.
            lock (GameHost.Server.SyncRoot)
            {
                return GameHost.Server.Store.FindByPetId(Game.MyPet.Id).Id;
            }
        }

        private void OnGridGenerated(object sender, Match3GridEventArgs e)
        {
            grids++;
        }

        private void SignUpWithRival()
        {
            GameHost.SignUp();
            // Resource loads under these paths get Texture2D placeholders for the scenes; Dispose
            // removes them.
            Resources.PlaceholderTypes["Tower/"] = typeof(Texture2D);
            Resources.PlaceholderTypes["Arena/Background"] = typeof(Texture2D);
            CloseMessageBoxes();
            BuildBoxes();
            // The rival connects only after the client has signed up.
            rival = new Rival(GameHost.Server.Port);
        }

        private void EnterArena()
        {
            SignUpWithRival();
            // The builders run when the game loads these levels, standing in for the scene files.
            Application.LevelBuilders["Arena"] = BuildArenaScene;
            Application.LevelBuilders["Battle"] = BuildBattleScene;
            LocationManager.EnterToGame(LocationNames.Arena, true);
            Assert.True(Run(() => UnityEngine.Object.FindObjectOfType(typeof(UIArenaController)) != null));
        }

        private UITowerController EnterTower()
        {
            SignUpWithRival();
            // The tower scene: the panel manager, a lobby controller and the wired tower
            // controller, kept in towerView.
            Application.LevelBuilders["Tower"] = () =>
            {
                PanelManager();
                var go = new GameObject("UITowerController");
                go.AddComponent<LobbyController>();
                towerView = Wire(go.AddComponent<UITowerController>());
            };
            Application.LevelBuilders["Battle"] = BuildBattleScene;
            LocationManager.EnterToGame(LocationNames.Tower, true);
            // A mob name in the tower view shows the tower has loaded its floor.
            Assert.True(Run(() => towerView != null && !string.IsNullOrEmpty(towerView.mobName.Text)));
            return towerView;
        }

        private static void PanelManager()
        {
            var panels = new GameObject("Panels");
            panels.tag = "PanelManager";
            panels.AddComponent<UIPanelManager>();
            // Panels are indexed 0 to 10 under one object tagged PanelManager.
            for (int index = 0; index <= 10; index++)
            {
                var panel = new GameObject("Panel" + index);
                panel.transform.parent = panels.transform;
                panel.AddComponent<UIPanel>().index = index;
            }
        }

        private void BuildArenaScene()
        {
            PanelManager();
            var root = new GameObject("Arena");
            root.AddComponent<LobbyController>();
            UIArenaController arena = root.AddComponent<UIArenaController>();
            // The lobby view and the arena controller refer to each other.
            arena.arenaLobbyView = new GameObject("Lobby").AddComponent<ArenaLobbyView>();
            arena.arenaLobbyView.uiArenaController = arena;
            Wire(arena.arenaLobbyView);
            var top = new GameObject("TopTen");
            TopTenView topTen = top.AddComponent<TopTenView>();
            // Both item templates are set on TopTenView by field name.
            foreach (string field in new[] { "listItemPrefab", "myListItemPrefab" })
            {
                var item = new GameObject(field);
                Wire(item.AddComponent<TopTenItemView>());
                SetField(topTen, field, item);
            }
            arena.topTenList = topTen;
            Wire(arena);
        }

        private void BuildBattleScene()
        {
            // The grid view is kept in view, so moves can be tapped on it and its board checked.
            view = BuildGridView(new GameObject("GridView"));
            Wire(new GameObject("UIBattleController").AddComponent<UIBattleController>());
            new GameObject("UIManager", typeof(Camera)).AddComponent<UIManager>();
            new GameObject("Skills").AddComponent<ActiveSkillsController>();
            new GameObject("Items").AddComponent<BattleItemsController>();
        }

        /// <summary>The arena's invitation, accepted by the rival (the client invites) or by the client.</summary>
        private BattleLocation StartPvp(bool clientInvites, bool enter = true)
        {
            // enter is false when the arena is already loaded, as after returning from a battle.
            if (enter)
            {
                EnterArena();
            }
            Assert.True(Run(() => UnityEngine.Object.FindObjectOfType(typeof(UIArenaController)) != null));
            if (clientInvites)
            {
                var lobby = (ArenaLobbyView)UnityEngine.Object.FindObjectOfType(typeof(ArenaLobbyView));
                lobby.uiArenaController.FindNext();
                Assert.True(Run(() => lobby.enemy != null && lobby.enemy.UserId == rival.UserId));
                lobby.uiArenaController.FightWithRandomPet();
                // The rival must see the invitation before answering it, or the answer would meet
                // no pending invitation.
                rival.WaitEvent(Event("DecideStartBattle"));
                rival.Send(OperationCodes.AnswerInvitation, ParameterCode.Response, true);
            }
            else
            {
                rival.Send(OperationCodes.InviteToBattle, ParameterCode.UserName, MyUserId());
                Press(WaitBox<MessageBoxConfirm>(), "yesButton");
            }
            return WaitBattle();
        }

        private void PlayMoves(BattleLocation battle, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each move must be answered, and the turn back with the client, before the next
                // one.
                int answered = collected;
                TapMove(NextMove(battle));
                Assert.True(Run(() => collected > answered && battle.IsClientTurn));
            }
        }

        private static Dictionary<string, PowerView> PowerViews()
        {
            // Only views with a Power are kept, keyed by the power's Id read by reflection; two
            // views with the same Id would make ToDictionary throw.
            return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(PowerView)), o => (PowerView)o)
                .Where(view => view.Power != null).ToDictionary(view => (string)view.Power.GetType().GetProperty("Id").GetValue(view.Power));
        }

        private static TopTenItemView[] TopTenItems()
        {
            // The two item templates built for the arena scene have no parent, so only shown list
            // items are kept.
            return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(TopTenItemView)), o => (TopTenItemView)o)
                .Where(view => view.transform.parent != null).ToArray();
        }

        private BattleLocation WaitBattle()
        {
            // The location switch alone is not enough; the battle UI must also have been built.
            Assert.True(Run(() => Game.CurrentLocation is BattleLocation && UnityEngine.Object.FindObjectOfType(typeof(UIBattleController)) != null));
            return (BattleLocation)Game.CurrentLocation;
        }

        /// <summary>
        /// Moves until the grid view shows the end dialog: each side's move is the first swap that makes a line
        /// on the board, the client's tapped on the grid view, the rival's sent by its peer. Returns the
        /// client's moves.
        /// </summary>
        private int PlayToTheEnd(BattleLocation battle)
        {
            int moves = 0;
            // A mob answers the client's move at once, so after a mob move the wait also needs the
            // turn back with the client.
            bool mob = battle.BattleInfo.EnemyPet.Gender == Gender.Mob;
            for (Point[] move = NextMove(battle); move != null; move = NextMove(battle))
            {
                int answered = collected;
                // Client moves are tapped on the grid view and counted; rival moves go straight to
                // the server as a swap.
                if (battle.IsClientTurn)
                {
                    TapMove(move);
                    moves++;
                }
                else
                {
                    rival.Send(OperationCodes.CollectBattleObjects, ParameterCode.FieldSwapInfo,
                        new BattleObjectsSwapDTO { X1 = (byte)move[0].x, Y1 = (byte)move[0].y, X2 = (byte)move[1].x, Y2 = (byte)move[1].y });
                }
                // Each move comes back as BattleObjectsCollected; a mob answers the client's at once with a turn timeout.
                Assert.True(Run(() => Ended() || (collected > answered && (!mob || battle.IsClientTurn))), "no answer to the move");
                // A guard against a battle that never ends.
                Assert.True(moves < 30);
            }
            return moves;
        }

        /// <summary>
        /// The next move, once the grid view shows the board after the last one and the board has a move (a board
        /// without one is replaced by the server's next grid); null once the end dialog is shown.
        /// </summary>
        private Point[] NextMove(BattleLocation battle)
        {
            Point[] move = null;
            // move is assigned inside the condition; FindMove gives null on a board with no move,
            // so the run keeps waiting until the next grid is shown.
            Assert.True(Run(() => Ended() || (ShowsTheBoard(view, battle.Match3Controller) && (move = FindMove(BoardOf(battle.Match3Controller))) != null)),
                "the grid view shows the board, with a move on it");
            return move;
        }

        private void TapMove(Point[] move)
        {
            TapStone(view, move[0]);
            TapStone(view, move[1]);
        }

        /// <summary>Whether the grid view shows the battle's end dialog (kept in ending).</summary>
        private bool Ended()
        {
            // The end dialog is the important box whose view is shown; ending is cleared when
            // there is none.
            MessageBox shown = MessageBox.GetQueue().FirstOrDefault(box => box.Important && box.View != null);
            ending = shown != null ? shown.ViewInitializer : null;
            return ending != null;
        }

        private void AssertWon(int reward)
        {
            // A won battle ends with a share box.
            Assert.IsType<MessageBoxShare>(ending);
            PetDTO stored;
            DateTime timestamp;
            lock (GameHost.Server.SyncRoot)
            {
                User me = GameHost.Server.Store.FindByPetId(Game.MyPet.Id);
                stored = me.Pet;
                timestamp = me.Timestamp;
            }
            // Money and experience must match the server's stored pet, in the game and in the
            // save.
            Assert.Equal(stored.VirtualMoney, Game.MyPet.Balance.Virtual);
            Assert.Equal(stored.Experience, Game.MyPet.TotalExperience);
            // Experience must equal the reward exactly, so the pet starts each test with none.
            Assert.Equal(reward, Game.MyPet.TotalExperience);
            Assert.Equal(timestamp, SavesManager.PetSaveData.Timestamp);
            Assert.Equal(stored.VirtualMoney, SavesManager.PetSaveData.Balance.Virtual);
        }

        private static void BuildBoxes()
        {
            MessageBoxPrefabs();
            // Prefabs for the skill and elixir power views, built when the battle loads them.
            Resources.PrefabBuilders["Skills/skill_clean_field"] = root =>
            {
                Wire(root.AddComponent<PowerView>());
                Wire(root.AddComponent<SkillView>());
            };
            Resources.PrefabBuilders["Elixir/elixir_health"] = root =>
            {
                Wire(root.AddComponent<PowerView>());
                Wire(root.AddComponent<ElixirView>());
            };
        }

        /// <summary>The first box of that kind in the queue, once the queue shows it.</summary>
        private static MessageBox WaitBox<T>() where T : MessageBoxViewData
        {
            MessageBox box = null;
            Assert.True(Run(() =>
            {
                // The exact type of the view data is compared, so a subclass of T does not match.
                box = MessageBox.GetQueue().FirstOrDefault(b => b.ViewInitializer.GetType() == typeof(T));
                return box != null && box.View != null;
            }), typeof(T).Name);
            return box;
        }

        /// <summary>The text the box's view shows.</summary>
        private static string Shown(MessageBox box)
        {
            // Reads the label under the box's view named textMessage.
            return box.View.transform.Find("textMessage").GetComponent<SpriteText>().Text;
        }

        private static void Press(MessageBox box, string button)
        {
            box.View.transform.Find(button).GetComponent<UIButton>().Tap();
        }

        #endregion

        /// <summary>The other player: a second Photon client that registers, logs in, creates a pet and plays raw operations.</summary>
        private sealed class Rival : IPhotonPeerListener
        {
            public readonly PhotonPeer Peer;
            public readonly List<EventData> Events = new List<EventData>();
            private readonly List<OperationResponse> responses = new List<OperationResponse>();
            private bool connected;

            public Rival(int port)
            {
                // Set first, so Run services this peer while it connects and makes its calls.
                active = this;
                Peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
                // Photon connects asynchronously; OnStatusChanged marks the connection once
                // Service delivers it.
                Peer.Connect("127.0.0.1:" + port, "Game");
                Assert.True(Run(() => connected));
                // Registration returns a user with its generated name and password, which the
                // login uses next.
                var user = (UserDTO)Call(254, (byte)CommonDataCodes.RegistrationRequest,
                    new RegistrationRequestDTO { RegistrationMode = RegistrationMode.Application }).Parameters[(byte)CommonDataCodes.User];
                Call(255, (byte)CommonDataCodes.LoginRequest, new LoginRequestDTO
                {
                    LoginMode = LoginMode.Application,
                    LoginData = new AppLoginDataDTO { Nickname = user.Username, Password = user.Password }
                });
                // A pet is created on the server with this genome and kept for nickname and id
                // checks.
                Pet = (PetDTO)Call((byte)ProfileSetupOperationsEnum.CreatePet, ParameterCode.Genome, "_1_0_1_0").Parameters[ParameterCode.Pet];
                UserId = user.Id;
            }

            public string UserId { get; private set; }

            public PetDTO Pet { get; private set; }

            public void Send(byte op, byte key, object value)
            {
                // Sends reliably on channel 0 without encryption; OpCustom returns false when the
                // operation could not be queued.
                Assert.True(Peer.OpCustom(op, new Dictionary<byte, object> { { key, value } }, true, 0, false));
            }

            public EventData WaitEvent(byte code)
            {
                EventData found = null;
                Assert.True(Run(() => (found = Events.FirstOrDefault(e => e.Code == code)) != null), "event " + code);
                // The event is taken out of the list, so a later wait for the same code needs a
                // new one.
                Events.Remove(found);
                return found;
            }

            private OperationResponse Call(byte op, byte key, object value)
            {
                // Old responses are cleared, so only an answer to this call counts; the first one
                // to arrive is returned.
                responses.Clear();
                Send(op, key, value);
                Assert.True(Run(() => responses.Count > 0), "response to " + op);
                return responses[0];
            }

            public void DebugReturn(DebugLevel level, string message)
            {
            }

            public void OnOperationResponse(OperationResponse operationResponse)
            {
                responses.Add(operationResponse);
            }

            public void OnStatusChanged(StatusCode statusCode)
            {
                // Only Connect matters; other status changes are ignored.
                if (statusCode == StatusCode.Connect)
                {
                    connected = true;
                }
            }

            public void OnEvent(EventData eventData)
            {
                Events.Add(eventData);
            }
        }
    }
}
