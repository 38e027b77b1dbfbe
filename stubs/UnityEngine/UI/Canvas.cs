// Stand-ins for UnityEngine.Canvas (the root of a UI) and UnityEngine.CanvasGroup (an alpha for a UI
// subtree); they hold their settings.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = value; }
    }
}
