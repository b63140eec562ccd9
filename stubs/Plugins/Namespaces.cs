// Stand-in for namespaces that the scripts name but take nothing from: the maker's BaseFrame, ModernUIPack and Unity's rendering.
namespace BaseFrame { }
namespace Michsky.UI.ModernUIPack { }
namespace UnityEngine.Rendering { }
