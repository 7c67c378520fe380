// Stand-in for the BehaviorDesigner library (not the real library): only what the project's code calls.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>A behaviour tree kept as an asset.</summary>
    public class ExternalBehaviorTree : ScriptableObject
    {
    }
}
