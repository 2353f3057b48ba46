using CodeStage.AntiCheat.ObscuredTypes;

namespace Battle_Royale
{
    public enum SlotType
    {
        Melee = 10,
        Gun,
        Rifle,
        Grenade
    }
}
