// Stand-in placeholders that make the Unity namespaces exist which src/ imports but takes nothing from (Playables, U2D, XR, WSA, AI, Profiling, PlayerLoop, Analytics, Rendering.UI).
namespace UnityEngine.Playables { internal static class NamespacePlaceholder { } }
namespace UnityEngine.U2D { internal static class NamespacePlaceholder { } }
namespace UnityEngine.XR { internal static class NamespacePlaceholder { } }
namespace UnityEngine.WSA { internal static class NamespacePlaceholder { } }
namespace UnityEngine.AI { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Profiling { internal static class NamespacePlaceholder { } }
namespace UnityEngine.PlayerLoop { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Analytics { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Rendering.UI { internal static class NamespacePlaceholder { } }
