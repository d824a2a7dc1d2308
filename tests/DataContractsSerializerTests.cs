/*
 * Checks that data transfer objects survive a trip to bytes and back through
 * DataContractsSerializer. RoundTrip serializes a value as T, deserializes it as T and requires
 * the result to be exactly T, so every assertion after it reads a fresh copy. The first test
 * builds a PetDTO with nested lists and a ContextDataDTO keyed by byte parameter ids that mixes
 * strings, ints and a point, then checks the values come back. The second test checks that
 * LoginData keeps its concrete type, that DateTimeDTO keeps its value, and that a nullable
 * FacebookId stays null when unset.
 */
using System;
using System.Collections.Generic;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using Games.BattleForNiria.Common.Serialization;
using Xunit;

namespace Tests
{
    public class DataContractsSerializerTests
    {
        /// <summary>
        /// Assert.IsType demands the exact type, not a subclass or null, so a deserializer
        /// returning the wrong shape fails here before any field is read.
        /// </summary>
        private static T RoundTrip<T>(T dto) where T : class
        {
            byte[] data = DataContractsSerializer.SerializeDataContract<T>(dto);
            return Assert.IsType<T>(DataContractsSerializer.DeserializeDataContract<T>(data));
        }

        [Fact]
        public void PetDtoRoundTripsWithNestedListsAndContextData()
        {
            // Context keys are byte casts of ContextDataParameters values, and the same byte is
            // used to read each entry back after the round trip.
            var context = new ContextDataDTO();
            // Plain string and int values go in through explicit conversions to GenericTypeDTO,
            // which is how they are stored in the dictionary.
            context[(byte)ContextDataParameters.ItemId] = (GenericTypeDTO<string>)"sword";
            context[(byte)ContextDataParameters.CurrentProggress] = (GenericTypeDTO<int>)3;
            // A PointDTO sits in the same dictionary as the generic wrappers, so the serializer
            // must keep each entry's own type.
            context[(byte)ContextDataParameters.Position] = new PointDTO { X = 2, Y = 5 };
            var pet = new PetDTO
            {
                Id = "pet1", UserId = "user1", Nickname = "Rex", Genome = "_1_2_3_4", Experience = 1200, PortalProgress = 7,
                RealMoney = 15, VirtualMoney = 300,
                Chest = new List<ChestItemDTO> { new ChestItemDTO { Id = "apple", ItemsCount = 4 } },
                Bag = new List<RigItemDTO> { new RigItemDTO { Id = "hat", SlotIndex = 2 } },
                Rigging = new List<RigItemDTO>(),
                House = new List<HouseItemDTO> { new HouseItemDTO { Id = "lamp", RoomIndex = 1, SlotIndex = 3 } },
                Skills = new List<SkillDTO> { new SkillDTO { Id = "fire", Level = 2 } },
                Recipes = new List<CraftingRecipeDTO> { new CraftingRecipeDTO { ResultItemId = "cake", SourceItemIds = new List<string> { "egg", "milk" } } },
                Medals = new List<string> { "m1" },
                Quests = new List<QuestDTO>
                {
                    new QuestDTO { Id = "q1", IsCompleted = true, Progress = new List<ActionProgressDTO> { new ActionProgressDTO { ActionType = ActionType.UseOnItem, ContextData = context } } }
                }
            };

            PetDTO copy = RoundTrip(pet);

            // Values are compared as boxed objects, so each expected literal must match the
            // property's type: PortalProgress is a byte, so 7 is cast, because a boxed int 7 does
            // not equal a boxed byte 7.
            Assert.Equal(new object[] { "pet1", "user1", "Rex", "_1_2_3_4", 1200, (byte)7, 15, 300 },
                         new object[] { copy.Id, copy.UserId, copy.Nickname, copy.Genome, copy.Experience, copy.PortalProgress, copy.RealMoney, copy.VirtualMoney });
            Assert.Equal(4, Assert.Single(copy.Chest).ItemsCount);
            Assert.Equal((byte)2, Assert.Single(copy.Bag).SlotIndex);
            // An empty list must come back as an empty collection; Assert.Empty throws on null.
            Assert.Empty(copy.Rigging);
            Assert.Equal((byte)3, Assert.Single(copy.House).SlotIndex);
            Assert.Equal((byte)2, Assert.Single(copy.Skills).Level);
            // The inner list of ids must come back as a List<string> with its order kept.
            Assert.Equal(new[] { "egg", "milk" }, Assert.IsType<List<string>>(Assert.Single(copy.Recipes).SourceItemIds));
            Assert.Equal("m1", Assert.Single(copy.Medals));
            QuestDTO quest = Assert.Single(copy.Quests);
            Assert.True(quest.IsCompleted);
            ActionProgressDTO progress = Assert.Single(quest.Progress);
            Assert.Equal(ActionType.UseOnItem, progress.ActionType);
            // The entry must still be a GenericTypeDTO<string>, and the explicit conversion turns
            // it back into the plain string.
            Assert.Equal("sword", (string)Assert.IsType<GenericTypeDTO<string>>(progress.ContextData[(byte)ContextDataParameters.ItemId]));
            Assert.Equal(3, (int)Assert.IsType<GenericTypeDTO<int>>(progress.ContextData[(byte)ContextDataParameters.CurrentProggress]));
            Assert.Equal((byte)5, Assert.IsType<PointDTO>(progress.ContextData[(byte)ContextDataParameters.Position]).Y);
        }

        [Fact]
        public void LoginRequestKeepsRuntimeTypeOfLoginData()
        {
            var request = new LoginRequestDTO { LoginMode = LoginMode.Application, LoginData = new AppLoginDataDTO { Nickname = "rex", Password = "secret" } };

            LoginRequestDTO copy = RoundTrip(request);

            Assert.Equal(LoginMode.Application, copy.LoginMode);
            // The concrete AppLoginDataDTO must come back, not just a value of the declared
            // property type, or the Nickname and Password fields would be unreachable.
            var data = Assert.IsType<AppLoginDataDTO>(copy.LoginData);
            Assert.Equal("rex", data.Nickname);
            Assert.Equal("secret", data.Password);
            // DateTimeDTO is built by conversion from a DateTime and gives it back through Value,
            // so the date and time must survive exactly.
            Assert.Equal(new DateTime(2013, 5, 1, 10, 0, 0), RoundTrip((DateTimeDTO)new DateTime(2013, 5, 1, 10, 0, 0)).Value);
            // A FacebookId left unset must stay null rather than turn into zero.
            Assert.Null(RoundTrip(new UserDTO { Id = "u" }).FacebookId);
            // A set FacebookId comes back as the long 42.
            Assert.Equal(42L, RoundTrip(new UserDTO { FacebookId = 42 }).FacebookId);
        }
    }
}
