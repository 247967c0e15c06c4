// Stand-in for namespaces the scripts import with `using` but take nothing from (Unity UI, U2D, social platforms,
// events, the ARKit plugin, Easy Mobile and Tapjoy). Each holds one internal marker so the namespace exists.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.U2D { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
namespace UnityEngine.XR.iOS { internal static class NamespaceMarker { } }
namespace EasyMobile { internal static class NamespaceMarker { } }
namespace Tapjoy { internal static class NamespaceMarker { } }
