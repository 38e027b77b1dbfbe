namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// The VFX that VfxSystem.CallVFx plays: each is its index in VfxSystem's list of VFX prefabs.
    /// </summary>
    public static class VfxId
    {
        public const int ItemPickup = 0;
        public const int Hitbox = 1;
        public const int CombatDust = 2;
        public const int ResourceDisappear = 3;
        public const int EnemyHit = 4;
        public const int BoomAura = 5;
        public const int CreatureDeath = 6;
        public const int Soil = 7;
        public const int VFx_WaterSplash = 8;
        public const int VFx_FishStarBubbles = 9;
        public const int ExplosionCreature = 10;
    }
}
