/*
 * Byte operation code 11 asks to create a pet during profile setup.
 */
namespace Games.BattleForNiria.Common
{
    public enum ProfileSetupOperationsEnum : byte
    {
        CreatePet = 11
    }
}
