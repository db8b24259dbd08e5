// Stand-in for DOTween (namespace DG.Tweening): src only names the namespace (InGameUICamera, InGameUIPause) and calls no tween.
namespace DG.Tweening { internal static class DOTweenNamespace { } }
