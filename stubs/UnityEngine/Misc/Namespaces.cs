// Stands in for the small Unity engine namespaces src imports and uses nothing from:
// UnityEngine.Rendering, .Analytics, .Playables, .SocialPlatforms, .Assertions and .AI.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
