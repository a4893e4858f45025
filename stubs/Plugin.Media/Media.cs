// Stand-in for Plugin.Media: the app only imports its namespaces.
namespace Plugin.Media { internal static class Marker { } }
namespace Plugin.Media.Abstractions { internal static class Marker { } }
