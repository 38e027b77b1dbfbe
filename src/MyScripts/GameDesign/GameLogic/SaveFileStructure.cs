/*
 * Serializable struct holding the player and world names for single-player and multiplayer saves,
 * exposed read-only.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [System.Serializable]
    public struct SaveFileStructure
    {
        [SerializeField] private string _singlePlayerName;
        [SerializeField] private string _worldNameSp;
        [SerializeField] private string _multiplayerName;
        [SerializeField] private string _worldNameMp;
        
        public string SinglePlayerName => _singlePlayerName;
        public string WorldNameSp => _worldNameSp;
        public string MultiplayerName => _multiplayerName;
        public string WorldNameMp => _worldNameMp;

        public void UpdateToGameDemoNames()
        {
            // Each call adds another prefix: "Slot1" becomes "Demo_Slot1", then "Demo_Demo_Slot1",
            // and a null name becomes just "Demo_". Because this is a struct, only the instance
            // the method is called on changes, not copies made earlier.
            _singlePlayerName = $"Demo_{_singlePlayerName}";
            _worldNameSp = $"Demo_{_worldNameSp}";
            _multiplayerName = $"Demo_{_multiplayerName}";
            _worldNameMp = $"Demo_{_worldNameMp}";
        }
    }
}
