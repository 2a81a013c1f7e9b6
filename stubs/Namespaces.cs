// Stand-in for the namespaces GameManager imports and takes nothing from: Facebook's SDK
// (Facebook.Unity), DOTween (DG.Tweening) and staticVal. Empty declarations.
namespace Facebook.Unity { }
namespace DG.Tweening { }
namespace staticVal { }
