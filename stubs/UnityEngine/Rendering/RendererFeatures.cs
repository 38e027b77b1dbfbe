// Stand-in for URP's renderer data and features (UnityEngine.Rendering.Universal): a renderer data asset
// holds its list of features, and each feature is switched on or off.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public class ScriptableRendererData : ScriptableObject
    {
        [SerializeField] private List<ScriptableRendererFeature> m_RendererFeatures = new List<ScriptableRendererFeature>();
        public List<ScriptableRendererFeature> rendererFeatures => m_RendererFeatures;
    }

    public class ScriptableRendererFeature : ScriptableObject
    {
        [SerializeField] private bool m_Active = true;
        public bool isActive => m_Active;
        public void SetActive(bool active) => m_Active = active;
    }
}
