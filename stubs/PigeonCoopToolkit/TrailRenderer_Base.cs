// Stand-in for the PigeonCoop trail renderers (not the real asset): the trail's data and material only.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    [System.Serializable]
    public class PCTrailRendererData
    {
        public Material TrailMaterial;
    }

    public class TrailRenderer_Base : MonoBehaviour
    {
        public PCTrailRendererData TrailData = new PCTrailRendererData();
    }
}
