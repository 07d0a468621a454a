// Rhino_DotNET stand-in: the Rhino_Dotnet_Plugin namespace, which the project imports and uses nothing from.
namespace Rhino_Dotnet_Plugin
{
  internal static class NamespaceMarker
  {
  }
}
