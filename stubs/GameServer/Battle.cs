// Stand-in for the game's Photon server: arena invitations, PvP and tower (mob) battles with fixed damage and mana per move, a new grid after each move, and the fighters' top.
using System;
using System.Collections.Generic;
using System.Linq;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common.DataContracts;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        private const int StartHitPoints = 100;
        private const int Damage = 10;
        // Mana of each colour a fighter gains per move.
        private const int ManaPerMove = 1;
        private const short WinExperience = 10;
        private const short WinMoney = 10;

        private static readonly Random random = new Random();

        private readonly List<Battle> battles = new List<Battle>();
        private readonly List<Invitation> invitations = new List<Invitation>();
        private readonly List<KeyValuePair<string, DateTime>> wins = new List<KeyValuePair<string, DateTime>>();

        private class Fighter
        {
            public User User;
            public PetDTO Pet;
            public FighterStatsDTO Stats = new FighterStatsDTO { HitPoints = StartHitPoints };
        }

        private class Battle
        {
            public Fighter[] Sides = new Fighter[2];
            public int Turn;
            public BattleObjectKind[] Grid;

            public bool WithMob
            {
                get { return Sides[1].User == null; }
            }
        }

        private class Invitation
        {
            public User Inviter;
            public User Invitee;
        }

        // Whether the user is in a battle (for tests).
        public bool IsInBattle(string userId)
        {
            lock (SyncRoot)
            {
                return battles.Any(b => b.Sides.Any(s => s.User != null && s.User.Id == userId));
            }
        }

        private bool HandleBattleOperation(Session session, byte op, Dictionary<byte, object> p)
        {
            User user = session.User;
            switch (op)
            {
                case OperationCodes.InviteToBattle:
                    Invite(session, op, Store.FindById(Get<string>(p, ParameterCode.UserName)));
                    return true;
                case OperationCodes.AnswerInvitation:
                    Answer(user, Get<bool>(p, ParameterCode.Response));
                    return true;
                case OperationCodes.StartBattleWithMob:
                    StartMobBattle(user, Get<byte>(p, ParameterCode.FloorLevel));
                    return true;
                case OperationCodes.CollectBattleObjects:
                    Collect(session, op, Get<BattleObjectsSwapDTO>(p, ParameterCode.FieldSwapInfo));
                    return true;
                case OperationCodes.UseBattleSkill:
                    UseSkill(session, op, Get<string>(p, ParameterCode.SkillId), Get<ContextDataDTO>(p, ParameterCode.ContextData));
                    return true;
                case OperationCodes.UseElixir:
                    UseElixir(session, op, Get<string>(p, ParameterCode.ItemId));
                    return true;
                case OperationCodes.BattleMessage:
                    Battle battle = FindBattle(user);
                    if (battle != null)
                    {
                        SendEvent(battle.Sides[1 - SideOf(battle, user)].User, EventCodes.BattleMessageReceive, new Dictionary<byte, object>
                        {
                            { ParameterCode.String, Get<string>(p, ParameterCode.String) ?? string.Empty }
                        });
                    }
                    return true;
                case OperationCodes.GetTopFighters:
                    Respond(session, op, 0, new Dictionary<byte, object>
                    {
                        { ParameterCode.TopFighters, new BattleStatisticsDTO { DayTopFighters = TopFighters(TimeSpan.FromDays(1)), TopFighters = TopFighters(TimeSpan.MaxValue) } }
                    });
                    return true;
            }
            return false;
        }

        private void Invite(Session session, byte op, User target)
        {
            User user = session.User;
            if (target == null || target == user || target.Pet == null || !target.IsOnline)
            {
                Respond(session, op, (short)OperationReturnCodes.InvitedPetNotAvaliable);
                return;
            }
            if (FindBattle(target) != null || invitations.Any(i => i.Inviter == target || i.Invitee == target))
            {
                Respond(session, op, (short)OperationReturnCodes.InvitedToBattle);
                return;
            }
            CancelInvitations(user);
            invitations.Add(new Invitation { Inviter = user, Invitee = target });
            Respond(session, op, (short)OperationReturnCodes.OkInvitationSended);
            SendEvent(target, EventCodes.DecideStartBattle, new Dictionary<byte, object> { { ParameterCode.PetInfo, user.Pet } });
        }

        // The invitee accepts (true) or declines; the inviter may withdraw (false).
        private void Answer(User user, bool accept)
        {
            Invitation invitation = invitations.FirstOrDefault(i => i.Invitee == user || i.Inviter == user);
            if (invitation == null)
            {
                return;
            }
            invitations.Remove(invitation);
            if (accept && invitation.Invitee == user && invitation.Inviter.IsOnline && FindBattle(invitation.Inviter) == null)
            {
                StartBattle(new Fighter { User = invitation.Inviter, Pet = invitation.Inviter.Pet }, new Fighter { User = user, Pet = user.Pet });
                return;
            }
            // Both sides: the one who answered no waits for it to close its dialog (LobbyController).
            SendEvent(invitation.Inviter, EventCodes.StartBattleRejected, new Dictionary<byte, object>());
            SendEvent(invitation.Invitee, EventCodes.StartBattleRejected, new Dictionary<byte, object>());
        }

        private void CancelInvitations(User user)
        {
            foreach (Invitation invitation in invitations.Where(i => i.Inviter == user || i.Invitee == user).ToList())
            {
                invitations.Remove(invitation);
                SendEvent(invitation.Inviter == user ? invitation.Invitee : invitation.Inviter, EventCodes.StartBattleRejected, new Dictionary<byte, object>());
            }
        }

        private void StartMobBattle(User user, byte floor)
        {
            Battle old = FindBattle(user);
            if (old != null)
            {
                battles.Remove(old);
            }
            string mobId = Catalog.MobForFloor(floor);
            // Gender 2 marks a mob; the client loads its prefab "Mobs/<BodyId>" and names it from MobsConfig.
            var mob = new PetDTO { Id = mobId, Nickname = mobId, Genome = "_2_" + floor + "_0_0" };
            StartBattle(new Fighter { User = user, Pet = user.Pet }, new Fighter { Pet = mob });
        }

        // The first side starts.
        private void StartBattle(Fighter first, Fighter second)
        {
            var battle = new Battle { Grid = NewGrid() };
            battle.Sides[0] = first;
            battle.Sides[1] = second;
            battles.Add(battle);
            for (int side = 0; side < 2; side++)
            {
                SendEvent(battle.Sides[side].User, EventCodes.StartBattleConfirmed, new Dictionary<byte, object>
                {
                    { ParameterCode.IsClientTurn, battle.Turn == side },
                    {
                        ParameterCode.BattleState, new BattleStateDTO
                        {
                            ClientStats = battle.Sides[side].Stats,
                            EnemyStats = battle.Sides[1 - side].Stats,
                            EnemyPet = battle.Sides[1 - side].Pet,
                            Match3Grid = battle.Grid
                        }
                    }
                });
            }
        }

        private void Collect(Session session, byte op, BattleObjectsSwapDTO swap)
        {
            Battle battle = FindBattle(session.User);
            if (battle == null || swap == null)
            {
                Respond(session, op, (short)OperationReturnCodes.CantSwapBattleObjects);
                return;
            }
            int side = SideOf(battle, session.User);
            if (battle.Turn != side)
            {
                Respond(session, op, (short)OperationReturnCodes.NotYourTurn);
                return;
            }
            Respond(session, op, 0);
            battle.Sides[1 - side].Stats.HitPoints -= Damage;
            AddMana(battle.Sides[side].Stats, ManaPerMove);
            battle.Turn = 1 - side;
            for (int i = 0; i < 2; i++)
            {
                SendEvent(battle.Sides[i].User, EventCodes.BattleObjectsCollected, new Dictionary<byte, object>
                {
                    { ParameterCode.IsClientTurn, battle.Turn == i },
                    { ParameterCode.CollectObjects, new CollectBattleObjectsDTO { BattleObjectsSwap = swap, ClientStats = battle.Sides[i].Stats, EnemyStats = battle.Sides[1 - i].Stats } }
                });
            }
            if (battle.Sides[1 - side].Stats.HitPoints <= 0)
            {
                EndBattle(battle, side, EventCodes.PlayerWinBattle);
                return;
            }
            SendNextGrid(battle);
            if (battle.WithMob)
            {
                // The mob's move: fixed damage, sent as a turn timeout that gives the turn back.
                battle.Sides[0].Stats.HitPoints -= Damage;
                AddMana(battle.Sides[1].Stats, ManaPerMove);
                battle.Turn = 0;
                SendEvent(battle.Sides[0].User, EventCodes.BattleTurnTimeout, new Dictionary<byte, object>
                {
                    { ParameterCode.IsClientTurn, true },
                    { ParameterCode.FighterStats, new BattleStatsDTO { ClientStats = battle.Sides[0].Stats, EnemyStats = battle.Sides[1].Stats } }
                });
                if (battle.Sides[0].Stats.HitPoints <= 0)
                {
                    EndBattle(battle, 1, EventCodes.PlayerWinBattle);
                }
            }
        }

        private void UseSkill(Session session, byte op, string skillId, ContextDataDTO context)
        {
            Battle battle = FindBattle(session.User);
            SkillDTO skill = session.User.Pet.Skills.FirstOrDefault(s => s.Id == skillId);
            if (battle == null)
            {
                Respond(session, op, (short)OperationReturnCodes.SkillNotAvaliable);
                return;
            }
            int side = SideOf(battle, session.User);
            if (battle.Turn != side)
            {
                Respond(session, op, (short)OperationReturnCodes.NotYourTurn);
                return;
            }
            if (skill == null)
            {
                Respond(session, op, (short)OperationReturnCodes.SkillNotLearned);
                return;
            }
            if (!Catalog.ActiveSkills.Contains(skillId))
            {
                Respond(session, op, (short)OperationReturnCodes.SkillNotAvaliable);
                return;
            }
            FighterStatsDTO stats = battle.Sides[side].Stats;
            int[] cost = Catalog.SkillManaCosts[skillId][Math.Min(skill.Level, Catalog.SkillManaCosts[skillId].Count) - 1];
            if (stats.RedStones < cost[0] || stats.GreenStones < cost[1] || stats.BlueStones < cost[2])
            {
                Respond(session, op, (short)OperationReturnCodes.SkillRequireMana);
                return;
            }
            stats.RedStones -= cost[0];
            stats.GreenStones -= cost[1];
            stats.BlueStones -= cost[2];
            Respond(session, op, 0);
            for (int i = 0; i < 2; i++)
            {
                SendEvent(battle.Sides[i].User, EventCodes.SkillUsedEvent, new Dictionary<byte, object>
                {
                    { ParameterCode.IsClientTurn, battle.Turn == i },
                    { ParameterCode.SenderId, session.User.Pet.Id },
                    {
                        ParameterCode.UseSkillInfo, new UseBattleSkillDTO
                        {
                            Skill = new SkillDTO { Id = skill.Id, Level = skill.Level },
                            ContextData = context ?? new ContextDataDTO(),
                            ClientStats = battle.Sides[i].Stats,
                            EnemyStats = battle.Sides[1 - i].Stats
                        }
                    }
                });
            }
            SendNextGrid(battle);
        }

        // An elixir adds its effects (Health, and the stones as mana) and is taken from the chest.
        private void UseElixir(Session session, byte op, string itemId)
        {
            Battle battle = FindBattle(session.User);
            PetDTO pet = session.User.Pet;
            if (battle == null)
            {
                Respond(session, op, (short)OperationReturnCodes.ElixirNotAvaliableNow);
                return;
            }
            int side = SideOf(battle, session.User);
            if (battle.Turn != side)
            {
                Respond(session, op, (short)OperationReturnCodes.NotYourTurn);
                return;
            }
            if (itemId == null || !Catalog.ElixirEffects.ContainsKey(itemId) || Store.ChestCount(pet, itemId) <= 0)
            {
                Respond(session, op, (short)OperationReturnCodes.ElixirNotFound);
                return;
            }
            Store.RemoveFromChest(pet, itemId, 1);
            Dictionary<string, int> effects = Catalog.ElixirEffects[itemId];
            FighterStatsDTO stats = battle.Sides[side].Stats;
            stats.HitPoints += effects.GetValueOrDefault("Health");
            stats.RedStones += effects.GetValueOrDefault("RedStones");
            stats.GreenStones += effects.GetValueOrDefault("GreenStones");
            stats.BlueStones += effects.GetValueOrDefault("BlueStones");
            Store.Touch(session.User);
            Respond(session, op, 0);
            for (int i = 0; i < 2; i++)
            {
                var parameters = new Dictionary<byte, object>
                {
                    { ParameterCode.IsClientTurn, battle.Turn == i },
                    { ParameterCode.SenderId, pet.Id },
                    { ParameterCode.UseItemInfo, new UseBattleItemDTO { ItemId = itemId, ClientStats = battle.Sides[i].Stats, EnemyStats = battle.Sides[1 - i].Stats } }
                };
                if (i == side)
                {
                    parameters.Add(ParameterCode.ServerTimestamp, new DateTimeDTO(session.User.Timestamp));
                }
                SendEvent(battle.Sides[i].User, EventCodes.ItemUsedEvent, parameters);
            }
        }

        // The winner (if a user) gets experience and money; PlayerWinBattle goes to both, EnemyPetOfflineInBattle
        // only to the winner.
        private void EndBattle(Battle battle, int winnerSide, byte eventCode)
        {
            battles.Remove(battle);
            Fighter winner = battle.Sides[winnerSide];
            if (winner.User != null)
            {
                winner.Pet.Experience += WinExperience;
                winner.Pet.VirtualMoney += WinMoney;
                Store.Touch(winner.User);
                wins.Add(new KeyValuePair<string, DateTime>(winner.Pet.Id, DateTime.UtcNow));
            }
            foreach (Fighter fighter in battle.Sides)
            {
                if (fighter.User == null || (eventCode == EventCodes.EnemyPetOfflineInBattle && fighter != winner))
                {
                    continue;
                }
                SendEvent(fighter.User, eventCode, new Dictionary<byte, object>
                {
                    { ParameterCode.SenderId, winner.Pet.Id },
                    { ParameterCode.ServerTimestamp, new DateTimeDTO(fighter.User.Timestamp) },
                    { ParameterCode.Experience, WinExperience },
                    { ParameterCode.Money, WinMoney }
                });
            }
        }

        // A user whose connection is gone loses the battle (the other side wins) and the invitations.
        private void UserLeft(User user)
        {
            CancelInvitations(user);
            Battle battle = FindBattle(user);
            if (battle == null)
            {
                return;
            }
            if (battle.WithMob)
            {
                battles.Remove(battle);
                return;
            }
            EndBattle(battle, 1 - SideOf(battle, user), EventCodes.EnemyPetOfflineInBattle);
        }

        private List<FighterRatingDTO> TopFighters(TimeSpan period)
        {
            DateTime since = period == TimeSpan.MaxValue ? DateTime.MinValue : DateTime.UtcNow - period;
            var top = wins
                .Where(w => w.Value >= since && Store.FindByPetId(w.Key) != null)
                .GroupBy(w => w.Key)
                .Select(g => new { PetId = g.Key, Wins = g.Count() })
                .OrderByDescending(w => w.Wins)
                .Take(10)
                .ToList();
            return top.Select((w, i) => new FighterRatingDTO { Pet = Store.FindByPetId(w.PetId).Pet, ELO = w.Wins, Position = i + 1 }).ToList();
        }

        private static void AddMana(FighterStatsDTO stats, int amount)
        {
            stats.RedStones += amount;
            stats.GreenStones += amount;
            stats.BlueStones += amount;
        }

        // The grid that both sides go on with once their board has no move left (BattleController.RequestNewGrid).
        private void SendNextGrid(Battle battle)
        {
            battle.Grid = NewGrid();
            foreach (Fighter fighter in battle.Sides.Where(s => s.User != null))
            {
                SendEvent(fighter.User, EventCodes.BattleGridGenerated, new Dictionary<byte, object> { { ParameterCode.Field, battle.Grid } });
            }
        }

        private Battle FindBattle(User user)
        {
            return battles.FirstOrDefault(b => b.Sides.Any(s => s.User == user));
        }

        private static int SideOf(Battle battle, User user)
        {
            return battle.Sides[0].User == user ? 0 : 1;
        }

        // 6x6 kinds, column by column, with no three in a row or column.
        private static BattleObjectKind[] NewGrid()
        {
            const int size = 6;
            var grid = new BattleObjectKind[size * size];
            lock (random)
            {
                for (int col = 0; col < size; col++)
                {
                    for (int row = 0; row < size; row++)
                    {
                        BattleObjectKind kind;
                        do
                        {
                            kind = (BattleObjectKind)random.Next(4);
                        }
                        while ((row >= 2 && grid[col * size + row - 1] == kind && grid[col * size + row - 2] == kind) ||
                               (col >= 2 && grid[(col - 1) * size + row] == kind && grid[(col - 2) * size + row] == kind));
                        grid[col * size + row] = kind;
                    }
                }
            }
            return grid;
        }
    }
}
