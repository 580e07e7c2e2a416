// Stand-in for Unity.VisualScripting: src/ only imports the namespace and uses none of its types.
namespace Unity.VisualScripting
{
    internal static class VisualScriptingNamespaceHolder { }
}
