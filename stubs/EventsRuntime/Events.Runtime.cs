// Stand-in for the package that holds the namespace Events.Runtime: the scripts name it in a using, nothing in it
// is used. A namespace exists in an assembly only through a type, hence the empty one.
namespace Events.Runtime
{
    internal static class NamespaceMarker { }
}
