// Stand-in for the game's Photon server: listener, dispatch, login, common operations, chat and the test hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Server;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using Games.BattleForNiria.Common.Serialization;

namespace GameServerStandIn
{
    internal class Session
    {
        public PeerConnection Connection;
        public User User;
        public string ChatRoom;
    }

    public partial class GameServer
    {
        // Return codes and keys the client hard-codes (CommonAuthorisedStrategy, AuthenticationStrategy).
        public const short NotSupported = 1;
        public const short PurchaseFailed = 11;
        public const short StateChanged = 12;
        public const short FacebookUserExists = 101;
        public const short VkUserExists = 102;
        public const short LoginFailed = 120;
        public const short UnknownVkUser = 121;
        public const short ReadyForPetCreation = 124;
        public const short ReadyToSync = 125;

        private const byte RegisterOperation = 254;
        private const byte LoginOperation = 255;
        private const byte CheckNicknameOperation = 252;
        private const byte FindEnemyOperation = 220;
        private const byte PurchaseProductOperation = 235;
        private const byte EnterToMapOperation = 234;
        private const byte EnterToArenaLobbyOperation = 233;
        private const byte EnterToHouseOperation = 232;
        private const byte EnterToLabOperation = 231;
        private const byte EnterToShopOperation = 230;
        private const byte EnterToTowerOperation = 229;
        private const byte EnterToBankOperation = 228;
        private const byte GetPetFriendsOperation = 227;
        private const byte UpdateUserFriendsOperation = 226;
        private const byte EnterToTrainingOperation = 225;
        private const byte NewsOperation = 160;

        private const byte AwardLabGamePlayerEvent = 235;
        private const byte AwardBattleFighterEvent = 234;
        private const byte VisitBonusEvent = 233;
        private const byte MedalEarnedEvent = 224;
        private const byte ExitGameEvent = 200;

        private const int BagSize = 16;

        private static readonly object registerLock = new object();
        private static bool typesRegistered;

        private readonly Dictionary<string, List<Session>> chatRooms = new Dictionary<string, List<Session>>();
        private readonly Dictionary<string, int[]> questProgress = new Dictionary<string, int[]>();
        private PhotonListener listener;

        public GameServer(string configsDirectory = null)
        {
            RegisterTypes();
            Catalog = new Catalog(configsDirectory ?? Path.Combine(AppContext.BaseDirectory, "Resources", "Configs"));
            Store = new Store();
            News = new List<NewsDTO>();
            QuestRewards = new Dictionary<string, QuestRewardDTO>();
            StartRealMoney = 5;
            StartVirtualMoney = 500;
            SyncRoot = new object();
        }

        public Catalog Catalog { get; private set; }

        // Users and pets. Read or change them only while holding SyncRoot.
        public Store Store { get; private set; }

        // News answered to the News operation (those newer than the client's date).
        public List<NewsDTO> News { get; private set; }

        // Rewards sent when progress finishes a quest's tasks, by quest id (none if absent).
        public Dictionary<string, QuestRewardDTO> QuestRewards { get; private set; }

        public int StartRealMoney { get; set; }

        public int StartVirtualMoney { get; set; }

        // The client version the server accepts; null accepts any. Configs, registration and login from
        // another version are answered InvalidClientVersion.
        public string RequiredClientVersion { get; set; }

        // The listener's lock: every request is handled while it is held.
        public object SyncRoot { get; private set; }

        public int Port
        {
            get { return listener == null ? 0 : listener.Port; }
        }

        // Listens on 127.0.0.1 only; port 0 takes a free port (see Port).
        public void Start(int port)
        {
            listener = new PhotonListener(IPAddress.Loopback, port);
            SyncRoot = listener.SyncRoot;
            listener.ClientConnected += connection => connection.Tag = new Session { Connection = connection };
            listener.OperationRequestReceived += OnRequest;
            listener.ClientDisconnected += OnDisconnected;
            listener.Start();
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Stop();
            }
        }

        #region Test hooks

        // Drops the user's connection as a network failure would; the user's data stays.
        public bool DropConnection(string userId)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                if (user == null || !user.IsOnline)
                {
                    return false;
                }
                user.Connection.Disconnect();
                return true;
            }
        }

        // Event 233 with the VisitBonusesConfig bonus of that day (1 to 5), applied to the stored pet.
        public bool SendVisitBonus(string userId, byte day)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                VisitBonus bonus;
                if (user == null || user.Pet == null || !user.IsOnline || !Catalog.VisitBonuses.TryGetValue(day, out bonus))
                {
                    return false;
                }
                object content;
                if (bonus.Type == BonusType.Item)
                {
                    if (GiveItem(user.Pet, bonus.ItemId) == null)
                    {
                        return false;
                    }
                    content = new GenericTypeDTO<string>(bonus.ItemId);
                }
                else
                {
                    if (bonus.Type == BonusType.RealMoney)
                    {
                        user.Pet.RealMoney += bonus.Amount;
                    }
                    else
                    {
                        user.Pet.VirtualMoney += bonus.Amount;
                    }
                    content = new GenericTypeDTO<int>(bonus.Amount);
                }
                Store.Touch(user);
                SendEvent(user, VisitBonusEvent, new Dictionary<byte, object>
                {
                    { (byte)CommonDataCodes.Timestamp, new DateTimeDTO(user.Timestamp) },
                    { (byte)CommonDataCodes.Bonus, new BonusDTO { Type = bonus.Type, Content = content } },
                    { (byte)CommonDataCodes.VisitSequenceLength, day }
                });
                return true;
            }
        }

        // Event 235: a lab top-10 award of one item.
        public bool SendLabAward(string userId, string itemId, int points, bool daily)
        {
            return SendAward(userId, itemId, AwardLabGamePlayerEvent, (byte)CommonDataCodes.Points, points, daily);
        }

        // Event 234: an arena top-10 award of one item.
        public bool SendBattleAward(string userId, string itemId, int elo, bool daily)
        {
            return SendAward(userId, itemId, AwardBattleFighterEvent, (byte)CommonDataCodes.ELO, elo, daily);
        }

        // Event 200: the client logs out to the start menu.
        public bool SendExitGame(string userId)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                return user != null && SendEvent(user, ExitGameEvent, new Dictionary<byte, object>());
            }
        }

        // Event QuestCompleted: marks the quest completed and adds the reward to the stored pet.
        public bool CompleteQuest(string userId, string questId, QuestRewardDTO reward)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                if (user == null || user.Pet == null || !user.IsOnline || reward == null)
                {
                    return false;
                }
                PetDTO pet = user.Pet;
                QuestDTO quest = pet.Quests.FirstOrDefault(q => q.Id == questId);
                if (quest == null)
                {
                    quest = new QuestDTO { Id = questId, Progress = new List<ActionProgressDTO>() };
                    pet.Quests.Add(quest);
                }
                quest.IsCompleted = true;
                pet.Experience += reward.Experience;
                pet.RealMoney += reward.RealMoney;
                pet.VirtualMoney += reward.VirtualMoney;
                pet.PortalProgress = (byte)Math.Min(byte.MaxValue, pet.PortalProgress + reward.PortalProgress);
                foreach (ChestItemDTO item in reward.ChestItems ?? new List<ChestItemDTO>())
                {
                    Store.AddToChest(pet, item.Id, item.ItemsCount);
                }
                foreach (RigItemDTO item in reward.RigItems ?? new List<RigItemDTO>())
                {
                    GiveItem(pet, item.Id);
                }
                Store.Touch(user);
                return SendEvent(user, (byte)EventType.QuestCompleted, new Dictionary<byte, object>
                {
                    { ParameterCode.Quest, questId },
                    { ParameterCode.Timestamp, new DateTimeDTO(user.Timestamp) },
                    { ParameterCode.QuestReward, reward }
                });
            }
        }

        // Event QuestsProgressUpdated. The progress counts toward the quest's tasks as the client's
        // QuestTask.ApplyUpdate counts it (ids under key 0, counts under key 1); when every task is
        // finished, the quest is completed and its reward (QuestRewards, or none) sent as QuestCompleted.
        public bool UpdateQuestProgress(string userId, string questId, ActionProgressDTO progress)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                if (user == null || user.Pet == null || !user.IsOnline || progress == null || progress.ContextData == null)
                {
                    return false;
                }
                Store.Touch(user);
                bool sent = SendEvent(user, (byte)EventType.QuestsProgressUpdated, new Dictionary<byte, object>
                {
                    { ParameterCode.ActionProgress, progress },
                    { ParameterCode.Timestamp, new DateTimeDTO(user.Timestamp) }
                });
                QuestDTO quest = user.Pet.Quests.FirstOrDefault(q => q.Id == questId);
                List<QuestTaskTarget> tasks;
                if (sent && quest != null && !quest.IsCompleted && Catalog.QuestTasks.TryGetValue(questId, out tasks) &&
                    CountProgress(user.Id + "/" + questId, tasks, progress))
                {
                    QuestRewardDTO reward;
                    if (!QuestRewards.TryGetValue(questId, out reward))
                    {
                        reward = new QuestRewardDTO { ChestItems = new List<ChestItemDTO>(), RigItems = new List<RigItemDTO>() };
                    }
                    CompleteQuest(userId, questId, reward);
                }
                return sent;
            }
        }

        #endregion

        private static void RegisterTypes()
        {
            lock (registerLock)
            {
                if (typesRegistered)
                {
                    return;
                }
                // The same types, codes and delegates as the client's PhotonServer.Initialize.
                RegisterType<RegistrationRequestDTO>(DataContractsCodes.RegistrationRequestDTO);
                RegisterType<LoginRequestDTO>(DataContractsCodes.LoginRequestDTO);
                RegisterType<UserDTO>(DataContractsCodes.UserDTO);
                RegisterType<PetDTO>(DataContractsCodes.PetDTO);
                RegisterType<DateTimeDTO>(DataContractsCodes.DateTimeDTO);
                RegisterType<InventoryUpdateActionDTO>(DataContractsCodes.InventoryUpdateActionDTO);
                RegisterType<BattleStateDTO>(DataContractsCodes.BattleStateDTO);
                RegisterType<CollectBattleObjectsDTO>(DataContractsCodes.CollectBattleObjectsDTO);
                RegisterType<BattleObjectsSwapDTO>(DataContractsCodes.BattleObjectsSwapDTO);
                RegisterType<SkillDTO>(DataContractsCodes.SkillDTO);
                RegisterType<UseBattleSkillDTO>(DataContractsCodes.UseBattleSkillDTO);
                RegisterType<GeoLocationDTO>(DataContractsCodes.GeoLocationDTO);
                RegisterType<LabGameStatisticsDTO>(DataContractsCodes.LabGameStatisticsDTO);
                RegisterType<BattleStatisticsDTO>(DataContractsCodes.BattleStatisticsDTO);
                RegisterType<ContextDataDTO>(DataContractsCodes.ContextDataDTO);
                RegisterType<CraftingRecipeDTO>(DataContractsCodes.CraftingRecipeDTO);
                RegisterType<ProductDTO>(DataContractsCodes.ProductDTO);
                RegisterType<BattleStatsDTO>(DataContractsCodes.BattleStatsDTO);
                RegisterType<UseBattleItemDTO>(DataContractsCodes.UseBattleItemDTO);
                RegisterType<ClientConfigsDTO>(DataContractsCodes.ClientConfigsDTO);
                RegisterType<BonusDTO>(DataContractsCodes.BonusDTO);
                RegisterType<NewsDTO>(DataContractsCodes.NewsDTO);
                RegisterType<RiggingUpdateDTO>(DataContractsCodes.RiggingUpdateDTO);
                RegisterType<PetFriendDTO>(DataContractsCodes.PetFriendDTO);
                RegisterType<ActionProgressDTO>(DataContractsCodes.ActionProgressDTO);
                RegisterType<QuestRewardDTO>(DataContractsCodes.QuestRewardDTO);
                typesRegistered = true;
            }
        }

        private static void RegisterType<T>(DataContractsCodes code) where T : class
        {
            if (!PhotonPeer.RegisterType(typeof(T), (byte)code, DataContractsSerializer.SerializeDataContract<T>, DataContractsSerializer.DeserializeDataContract<T>))
            {
                throw new InvalidOperationException(typeof(T).Name + " could not be registered with code " + code);
            }
        }

        private void OnRequest(PeerConnection connection, OperationRequest request)
        {
            var session = (Session)connection.Tag;
            Dictionary<byte, object> p = request.Parameters ?? new Dictionary<byte, object>();
            byte op = request.OperationCode;
            if (RequiredClientVersion != null && (op == OperationCode.SyncClientConfigs || op == RegisterOperation || op == LoginOperation)
                && Get<string>(p, ParameterCode.ClientVersion) != RequiredClientVersion)
            {
                Respond(session, op, (short)OperationReturnCode.InvalidClientVersion);
                return;
            }
            switch (op)
            {
                case OperationCode.SyncClientConfigs:
                    SyncClientConfigs(session, op, p);
                    return;
                case RegisterOperation:
                    Register(session, op, p);
                    return;
                case LoginOperation:
                    Login(session, op, p);
                    return;
                case CheckNicknameOperation:
                    // The client has no handler for this answer.
                    return;
            }

            User user = session.User;
            if (user == null)
            {
                Respond(session, op, NotSupported, null, "Not logged in");
                return;
            }
            if (op == (byte)ProfileSetupOperationsEnum.CreatePet)
            {
                CreatePet(session, op, p);
                return;
            }
            if (user.Pet == null)
            {
                Respond(session, op, NotSupported, null, "The user has no pet");
                return;
            }

            switch (op)
            {
                case OperationCode.GetPet:
                    Respond(session, op, 0, PetParameters(user));
                    break;
                case EnterToMapOperation:
                case EnterToArenaLobbyOperation:
                case EnterToHouseOperation:
                case EnterToLabOperation:
                case EnterToShopOperation:
                case EnterToTowerOperation:
                case EnterToBankOperation:
                case EnterToTrainingOperation:
                    Respond(session, op, StateChanged);
                    break;
                case FindEnemyOperation:
                    FindEnemy(session, op, p);
                    break;
                case PurchaseProductOperation:
                    // Store receipts cannot be verified here.
                    Respond(session, op, PurchaseFailed, null, "Purchases cannot be verified by the stand-in server");
                    break;
                case GetPetFriendsOperation:
                    Respond(session, op, 0, new Dictionary<byte, object> { { (byte)CommonDataCodes.Pets, new PetFriendDTO[0] } });
                    break;
                case UpdateUserFriendsOperation:
                    Respond(session, op, 0, new Dictionary<byte, object> { { (byte)CommonDataCodes.FriendsCount, 0 } });
                    break;
                case NewsOperation:
                    SendNews(session, op, p);
                    break;
                case OperationCode.JoinChat:
                    JoinChat(session, p);
                    break;
                case OperationCode.SendChatMessage:
                    SendChatMessage(session, p);
                    break;
                default:
                    if (!HandlePetOperation(session, op, p) && !HandleBattleOperation(session, op, p))
                    {
                        Respond(session, op, NotSupported, null, "Unknown operation " + op);
                    }
                    break;
            }
        }

        private void OnDisconnected(PeerConnection connection)
        {
            var session = (Session)connection.Tag;
            if (session == null)
            {
                return;
            }
            LeaveChat(session);
            if (session.User != null && session.User.Connection == connection)
            {
                session.User.Connection = null;
                UserLeft(session.User);
            }
        }

        private void SyncClientConfigs(Session session, byte op, Dictionary<byte, object> p)
        {
            if (Get<string>(p, ParameterCode.Version) == Catalog.ConfigsVersion)
            {
                Respond(session, op, (short)OperationReturnCode.ConfigsContentActual);
                return;
            }
            Respond(session, op, (short)OperationReturnCode.ConfigsContentLoaded, new Dictionary<byte, object>
            {
                { ParameterCode.Configurations, new ClientConfigsDTO { Version = Catalog.ConfigsVersion, ConfigsDataZipped = Catalog.ConfigsZipped } }
            });
        }

        private void Register(Session session, byte op, Dictionary<byte, object> p)
        {
            var request = Get<RegistrationRequestDTO>(p, (byte)CommonDataCodes.RegistrationRequest);
            if (request == null)
            {
                Respond(session, op, NotSupported, null, "No registration request");
                return;
            }
            User user;
            switch (request.RegistrationMode)
            {
                case RegistrationMode.Application:
                    user = Store.AddUser(Store.GuestName());
                    break;
                case RegistrationMode.VK:
                    var vk = request.RegistrationData as VkRegistrationDataDTO;
                    if (vk == null)
                    {
                        Respond(session, op, NotSupported, null, "No VK registration data");
                        return;
                    }
                    if (Store.Users.Any(u => u.VkId == vk.UserId))
                    {
                        Respond(session, op, VkUserExists);
                        return;
                    }
                    user = Store.AddUser(string.IsNullOrEmpty(vk.Username) ? Store.GuestName() : vk.Username);
                    user.VkId = vk.UserId;
                    break;
                case RegistrationMode.Facebook:
                    var fb = request.RegistrationData as FbRegistrationDataDTO;
                    if (fb == null || string.IsNullOrEmpty(fb.AccessToken))
                    {
                        Respond(session, op, NotSupported, null, "No Facebook registration data");
                        return;
                    }
                    if (Store.Users.Any(u => u.FacebookToken == fb.AccessToken))
                    {
                        Respond(session, op, FacebookUserExists);
                        return;
                    }
                    user = Store.AddUser(Store.GuestName());
                    user.FacebookToken = fb.AccessToken;
                    user.FacebookId = Store.StableHash(fb.AccessToken);
                    break;
                default:
                    Respond(session, op, NotSupported, null, "Unknown registration mode");
                    return;
            }
            Respond(session, op, 0, new Dictionary<byte, object> { { (byte)CommonDataCodes.User, user.ToDto() } });
        }

        private void Login(Session session, byte op, Dictionary<byte, object> p)
        {
            var request = Get<LoginRequestDTO>(p, (byte)CommonDataCodes.LoginRequest);
            User user = null;
            short failure = LoginFailed;
            if (request != null && request.LoginMode == LoginMode.Application && request.LoginData is AppLoginDataDTO app)
            {
                user = Store.FindByName(app.Nickname);
                if (user != null && user.Password != app.Password)
                {
                    user = null;
                }
            }
            else if (request != null && request.LoginMode == LoginMode.Facebook && request.LoginData is FbLoginDataDTO fb)
            {
                user = string.IsNullOrEmpty(fb.AccessToken) ? null : Store.Users.FirstOrDefault(u => u.FacebookToken == fb.AccessToken);
            }
            else if (request != null && request.LoginMode == LoginMode.VK && request.LoginData is VkLoginDataDTO vk)
            {
                user = Store.Users.FirstOrDefault(u => u.VkId == vk.UserId);
                // The client registers a VK user only on a failure code other than 120.
                failure = UnknownVkUser;
            }
            if (user == null)
            {
                Respond(session, op, failure);
                return;
            }

            if (session.User != null && session.User != user && session.User.Connection == session.Connection)
            {
                session.User.Connection = null;
                UserLeft(session.User);
            }
            session.User = user;
            user.Connection = session.Connection;

            var parameters = new Dictionary<byte, object> { { (byte)CommonDataCodes.User, user.ToDto() } };
            if (user.Pet == null)
            {
                Respond(session, op, ReadyForPetCreation, parameters);
                return;
            }
            parameters.Add((byte)CommonDataCodes.Timestamp, new DateTimeDTO(user.Timestamp));
            Respond(session, op, ReadyToSync, parameters);
        }

        private void CreatePet(Session session, byte op, Dictionary<byte, object> p)
        {
            User user = session.User;
            if (user.Pet == null)
            {
                string genome = Get<string>(p, ParameterCode.Genome);
                string[] parts = (genome ?? string.Empty).Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 4 || !parts.All(part => int.TryParse(part, out _)))
                {
                    Respond(session, op, NotSupported, null, "Bad genome");
                    return;
                }
                Store.CreatePet(user, genome, StartRealMoney, StartVirtualMoney);
            }
            Respond(session, op, 0, PetParameters(user));
        }

        private void FindEnemy(Session session, byte op, Dictionary<byte, object> p)
        {
            bool friends = Get<bool>(p, (byte)CommonDataCodes.UseFriendsFilter);
            // "StartIndex" is a page number.
            int page = Get<byte>(p, (byte)CommonDataCodes.StartIndex);
            int count = p.ContainsKey((byte)CommonDataCodes.Count) ? Get<byte>(p, (byte)CommonDataCodes.Count) : 10;
            PetDTO[] pets = Store.Users
                .Where(u => u != session.User && u.Pet != null)
                .OrderByDescending(u => u.IsOnline)
                .Skip(page * count)
                .Take(count)
                .Select(u => u.Pet)
                .ToArray();
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { (byte)CommonDataCodes.UseFriendsFilter, friends },
                { (byte)CommonDataCodes.Pets, friends ? (object)new ArrayList(pets) : pets }
            });
        }

        private void SendNews(Session session, byte op, Dictionary<byte, object> p)
        {
            var since = Get<DateTimeDTO>(p, (byte)CommonDataCodes.Timestamp);
            var news = new ArrayList(News.Where(n => since == null || n.CreatedDate > since.Value).ToArray());
            Respond(session, op, 0, new Dictionary<byte, object> { { (byte)CommonDataCodes.News, news } });
        }

        private void JoinChat(Session session, Dictionary<byte, object> p)
        {
            LeaveChat(session);
            string room = Get<string>(p, (byte)CommonDataCodes.Locale) ?? string.Empty;
            List<Session> members;
            if (!chatRooms.TryGetValue(room, out members))
            {
                members = new List<Session>();
                chatRooms[room] = members;
            }
            members.Add(session);
            session.ChatRoom = room;
            session.Connection.SendEvent(new EventData
            {
                Code = EventCodes.EnterToChat,
                Parameters = new Dictionary<byte, object> { { (byte)CommonDataCodes.Nickname, members.Select(ChatName).ToArray() } }
            });
            foreach (Session other in members.Where(m => m != session))
            {
                other.Connection.SendEvent(new EventData
                {
                    Code = EventCodes.PetJoinChat,
                    Parameters = new Dictionary<byte, object> { { (byte)CommonDataCodes.Nickname, ChatName(session) } }
                });
            }
        }

        private void SendChatMessage(Session session, Dictionary<byte, object> p)
        {
            string text = Get<string>(p, (byte)CommonDataCodes.Text);
            List<Session> members;
            if (string.IsNullOrEmpty(text) || session.ChatRoom == null || !chatRooms.TryGetValue(session.ChatRoom, out members))
            {
                return;
            }
            foreach (Session member in members)
            {
                member.Connection.SendEvent(new EventData
                {
                    Code = EventCodes.ChatMessage,
                    Parameters = new Dictionary<byte, object> { { (byte)CommonDataCodes.Text, text } }
                });
            }
        }

        private void LeaveChat(Session session)
        {
            List<Session> members;
            if (session.ChatRoom == null || !chatRooms.TryGetValue(session.ChatRoom, out members))
            {
                return;
            }
            members.Remove(session);
            session.ChatRoom = null;
            foreach (Session other in members)
            {
                other.Connection.SendEvent(new EventData
                {
                    Code = EventCodes.PetLeaveChat,
                    Parameters = new Dictionary<byte, object> { { (byte)CommonDataCodes.Nickname, ChatName(session) } }
                });
            }
        }

        private static string ChatName(Session session)
        {
            return session.User.Pet != null ? session.User.Pet.Nickname : session.User.Username;
        }

        private bool SendAward(string userId, string itemId, byte eventCode, byte scoreKey, int score, bool daily)
        {
            lock (SyncRoot)
            {
                User user = Store.FindById(userId);
                if (user == null || user.Pet == null || !user.IsOnline)
                {
                    return false;
                }
                InventoryUpdateActionDTO item = GiveItem(user.Pet, itemId);
                if (item == null)
                {
                    return false;
                }
                Store.Touch(user);
                return SendEvent(user, eventCode, new Dictionary<byte, object>
                {
                    { (byte)CommonDataCodes.Timestamp, new DateTimeDTO(user.Timestamp) },
                    { (byte)CommonDataCodes.InventoryAction, item },
                    { scoreKey, score },
                    { (byte)CommonDataCodes.AwardDate, new DateTimeDTO(DateTime.UtcNow) },
                    { (byte)CommonDataCodes.IsDailyAward, daily }
                });
            }
        }

        // Adds the progress to the quest's task counters; true when every task has reached its target.
        private bool CountProgress(string key, List<QuestTaskTarget> tasks, ActionProgressDTO progress)
        {
            int[] done;
            if (!questProgress.TryGetValue(key, out done))
            {
                done = new int[tasks.Count];
                questProgress[key] = done;
            }
            object id;
            object count;
            progress.ContextData.InternalData.TryGetValue((byte)ContextDataParameters.ItemId, out id);
            progress.ContextData.InternalData.TryGetValue((byte)ContextDataParameters.CurrentProggress, out count);
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i].Type != progress.ActionType)
                {
                    continue;
                }
                if (progress.ActionType == ActionType.CollectItem)
                {
                    done[i] += count is GenericTypeDTO<int> amount ? (int)amount : 0;
                }
                else if (progress.ActionType == ActionType.VisitRoom || (id is GenericTypeDTO<string> target && (string)target == tasks[i].TargetId))
                {
                    done[i]++;
                }
                done[i] = Math.Min(done[i], tasks[i].TargetProgress);
            }
            return tasks.Select((task, i) => done[i] >= task.TargetProgress).All(finished => finished);
        }

        // Adds one item: a rig item to the first free bag slot, anything else to the chest. Null
        // (and no change) for an unknown item or a full bag.
        private InventoryUpdateActionDTO GiveItem(PetDTO pet, string itemId)
        {
            if (itemId != null && Catalog.RigItems.ContainsKey(itemId))
            {
                for (int slot = 0; slot < BagSize; slot++)
                {
                    if (!pet.Bag.Any(item => item.SlotIndex == slot))
                    {
                        var rigItem = new RigItemDTO { Id = itemId, SlotIndex = (byte)slot };
                        pet.Bag.Add(rigItem);
                        return new InventoryUpdateActionDTO { Source = InventoryItemSource.Rig, ItemDTO = rigItem };
                    }
                }
                return null;
            }
            if (itemId == null || !Catalog.ChestItems.ContainsKey(itemId))
            {
                return null;
            }
            Store.AddToChest(pet, itemId, 1);
            return new InventoryUpdateActionDTO { Source = InventoryItemSource.Chest, ItemDTO = new ChestItemDTO { Id = itemId, ItemsCount = 1 } };
        }

        private static Dictionary<byte, object> PetParameters(User user)
        {
            return new Dictionary<byte, object>
            {
                { ParameterCode.Pet, user.Pet },
                { ParameterCode.Timestamp, new DateTimeDTO(user.Timestamp) }
            };
        }

        private static T Get<T>(Dictionary<byte, object> parameters, byte key)
        {
            object value;
            return parameters.TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }

        private static void Respond(Session session, byte op, short returnCode, Dictionary<byte, object> parameters = null, string debugMessage = null)
        {
            session.Connection.SendOperationResponse(new OperationResponse
            {
                OperationCode = op,
                ReturnCode = returnCode,
                DebugMessage = debugMessage,
                Parameters = parameters ?? new Dictionary<byte, object>()
            });
        }

        private static bool SendEvent(User user, byte code, Dictionary<byte, object> parameters)
        {
            return user != null && user.IsOnline && user.Connection.SendEvent(new EventData { Code = code, Parameters = parameters });
        }
    }
}
