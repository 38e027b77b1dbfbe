namespace MyScripts.GameCore.GamepadWindow
{
    public class GamepadNoInteractionWindowHandler : GamepadWindowBehaviour
    {
        /// <summary>
        /// This window ignores every action key.
        /// </summary>
        public override void ExecuteAction(string key)
        {
            // not using interaction action in it
        }
    }
}
