/*
 * Weapon slot kinds; Melee aliases Melees, and Count (alias MaxType) is 5, the number of kinds.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Battle_Royale
{
    public enum SlotType
    {
        Unknown = -1,
        Melees,
        Melee = Melees,
        Pistols,
        Shotguns,
        Automatics,
        Rifles,
        Count,
        MaxType = Count
    }
}
