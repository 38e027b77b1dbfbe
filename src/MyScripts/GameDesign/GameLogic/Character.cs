namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Values of the player's character data.
    /// </summary>
    public static class Character
    {
        /// <summary>
        /// The character's gender, as CharacterData keeps it.
        /// </summary>
        public static class Gender
        {
            public const int Male = 0;
            public const int Female = 1;
        }
    }
}
