// Stand-in for the game's Photon server: users and their pets, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Server;
using Games.BattleForNiria.Common.DataContracts;

namespace GameServerStandIn
{
    public class User
    {
        public string Id { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Mail { get; set; }

        public long? VkId { get; set; }

        public string FacebookToken { get; set; }

        public long? FacebookId { get; set; }

        // Null until the pet is created. Nickname follows Username.
        public PetDTO Pet { get; set; }

        // The pet's last change, UTC, whole milliseconds; sent back verbatim.
        public DateTime Timestamp { get; set; }

        // The connection the user last logged in on, or null.
        public PeerConnection Connection { get; set; }

        public bool IsOnline
        {
            get { return Connection != null && Connection.IsConnected; }
        }

        public UserDTO ToDto()
        {
            return new UserDTO { Id = Id, Username = Username, Password = Password, FacebookId = FacebookId };
        }
    }

    public class Store
    {
        private readonly Random random = new Random();

        public Store()
        {
            Users = new List<User>();
        }

        public List<User> Users { get; private set; }

        public User FindById(string id)
        {
            return Users.FirstOrDefault(u => u.Id == id);
        }

        public User FindByName(string username)
        {
            return Users.FirstOrDefault(u => u.Username == username);
        }

        public User FindByPetId(string petId)
        {
            return Users.FirstOrDefault(u => u.Pet != null && u.Pet.Id == petId);
        }

        public User AddUser(string username)
        {
            var user = new User { Id = NewId(), Username = username, Password = RandomPassword() };
            Users.Add(user);
            return user;
        }

        public string GuestName()
        {
            string name;
            do
            {
                name = "Guest" + random.Next(100, 1000000);
            }
            while (FindByName(name) != null);
            return name;
        }

        public PetDTO CreatePet(User user, string genome, int realMoney, int virtualMoney)
        {
            user.Pet = new PetDTO
            {
                Id = NewId(),
                UserId = user.Id,
                Nickname = user.Username,
                Genome = genome,
                RealMoney = realMoney,
                VirtualMoney = virtualMoney,
                Chest = new List<ChestItemDTO>(),
                Bag = new List<RigItemDTO>(),
                Rigging = new List<RigItemDTO>(),
                House = new List<HouseItemDTO>(),
                Skills = new List<SkillDTO>(),
                Recipes = new List<CraftingRecipeDTO>(),
                Medals = new List<string>(),
                Quests = new List<QuestDTO>()
            };
            Touch(user);
            return user.Pet;
        }

        // Renews the pet's timestamp: now, cut to milliseconds, always later than the previous one.
        public static DateTime Touch(User user)
        {
            DateTime now = DateTime.UtcNow;
            now = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
            if (now <= user.Timestamp)
            {
                now = user.Timestamp.AddMilliseconds(1);
            }
            user.Timestamp = now;
            return now;
        }

        public static int ChestCount(PetDTO pet, string itemId)
        {
            ChestItemDTO item = pet.Chest.FirstOrDefault(c => c.Id == itemId);
            return item == null ? 0 : item.ItemsCount;
        }

        public static void AddToChest(PetDTO pet, string itemId, int count)
        {
            ChestItemDTO item = pet.Chest.FirstOrDefault(c => c.Id == itemId);
            if (item == null)
            {
                pet.Chest.Add(new ChestItemDTO { Id = itemId, ItemsCount = count });
            }
            else
            {
                item.ItemsCount += count;
            }
        }

        public static void RemoveFromChest(PetDTO pet, string itemId, int count)
        {
            ChestItemDTO item = pet.Chest.First(c => c.Id == itemId);
            item.ItemsCount -= count;
            if (item.ItemsCount <= 0)
            {
                pet.Chest.Remove(item);
            }
        }

        public static bool HasRecipe(PetDTO pet, string resultItemId)
        {
            return pet.Recipes.Any(r => r.ResultItemId == resultItemId);
        }

        // A stable 63-bit hash (FNV-1a), used as the Facebook id of an access token.
        public static long StableHash(string text)
        {
            ulong hash = 14695981039346656037;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 1099511628211;
            }
            return (long)(hash & long.MaxValue);
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        private string RandomPassword()
        {
            const string chars = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var password = new char[10];
            for (int i = 0; i < password.Length; i++)
            {
                password[i] = chars[random.Next(chars.Length)];
            }
            return new string(password);
        }
    }
}
