// Stand-in for the Spine runtime (not the real library): the code only imports its namespaces.
namespace Spine
{
    public class Skeleton { }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour { }
}
