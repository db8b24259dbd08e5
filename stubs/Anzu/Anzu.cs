// Stand-in for the Anzu in-game ads SDK (namespaces Anzu, AnzuUnity.Core, AnzuEngineInterface, anzu): does nothing.
namespace Anzu { internal static class AnzuNamespace { } }

namespace AnzuUnity.Core { internal static class AnzuCoreNamespace { } }

namespace AnzuEngineInterface { internal static class AnzuEngineNamespace { } }

namespace anzu
{
    public static class AnzuUnity
    {
        // The camera ads would be measured from; only kept.
        public static UnityEngine.Camera gameViewCamera;
    }
}
