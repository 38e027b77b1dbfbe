// Stand-in for the engine's physics: colliders (placeholder until the physics part lands).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
}
