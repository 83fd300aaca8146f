// Stand-in for libraries the game's files import but use nothing from (DOTween, Spine, Replica, UdonObject, UI,
// UnityEngine.Serialization, UnityEngine.Diagnostics): each namespace holds one empty internal type so that it exists.
// And for the OneLine inspector plugin's attribute, which only changes how the Unity editor draws a field.
namespace DG.Tweening { class Namespace { } }
namespace Spine { class Namespace { } }
namespace Replica { class Namespace { } }
namespace UdonObject { class Namespace { } }
namespace UI { class Namespace { } }
namespace UnityEngine.Serialization { class Namespace { } }
namespace UnityEngine.Diagnostics { class Namespace { } }

namespace OneLine
{
    public class OneLineAttribute : System.Attribute { }
}
