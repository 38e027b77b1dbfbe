using System;
using UnityEngine;

namespace RaldeFen.Events
{
    /// <summary>
    /// An event asset: whoever raises it reaches every listener that subscribed to it in the scene.
    /// </summary>
    [CreateAssetMenu(fileName = "GameEvent", menuName = "RaldeFen/Events/Game Event", order = 0)]
    public class GameEvent : ScriptableObject
    {
        public event Action Raised;

        public void Raise()
        {
            Raised?.Invoke();
        }
    }
}
