namespace MyScripts.GameCore
{
    /// <summary>
    /// Each value must match a tag in the Unity Tag Manager exactly; editing a string here does not
    /// retag objects already saved in scenes or prefabs.
    /// </summary>
    public static class GameTags
    {
        // Character tags
        public const string GameController = "GameController";
        public const string Player = "Player";

        // Prop to be placed in new game
        public const string Item = "Item";
        public const string PropNormal = "PropNormal";

        // Scene tags
        public const string Building = "Building";
        public const string InOrOutTrigger = "InOrOutTrigger";
        public const string BuildingInterior = "BuildingInterior";
        public const string SceneryProp = "SceneryProp";
        public const string Poi = "Poi";
        public const string PropGround = "PropGround";
        public const string BuildConnection = "BuildConnection";

        public const string SpawnPoint = "SpawnPoint";

        // Character tags
        public const string Npc = "Npc";

        // Terrain
        public const string Terrain = "Terrain";

        // Tutorial
        public const string TutorialMsg = "TutorialMsg";

        // Animals
        public const string Animal = "Animal";

        // Tourists
        public const string Tourist = "Tourist";

        // Enemies
        public const string Enemy = "Enemy";

        // Environment animals
        public const string EnvAnimalSpawnPoint = "EnvAnimalSpawnPoint";
        public const string EnvAnimalGroundDestinations = "EnvAnimalGroundDestinations";
        public const string EnvAnimalFlyDestinations = "EnvAnimalFlyDestinations";
        public const string InteriorGround = "InteriorGround"; // Used for bees

        // Auxiliares
        public const string EnvAnimal = "EnvAnimal"; // It isn't a GameObject, just to use applyInteraction
        public const string Vehicle = "Vehicle"; // It also isn't a GameObject, just to use applyInteraction
        public const string Water = "Water"; // Also not gameObject, just for rightClick options
    }
}
