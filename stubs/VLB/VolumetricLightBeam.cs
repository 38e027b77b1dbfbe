// Stand-in for VLB (Volumetric Light Beam) VolumetricLightBeam: a light beam that holds its colour.
using UnityEngine;

namespace VLB
{
    public class VolumetricLightBeam : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
