// Stand-in for the UnityEngine.UIElements and UnityEngine.Rendering.UI namespaces, which src/ imports but takes no type from.
namespace UnityEngine.UIElements
{
    internal sealed class UIElementsNamespacePlaceholder { }
}

namespace UnityEngine.Rendering.UI
{
    internal sealed class RenderingUINamespacePlaceholder { }
}
