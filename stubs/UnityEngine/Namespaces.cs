// Stand-in for the Unity engine: the namespaces UnityEngine.Events and UnityEngine.UI, which files of
// src/ name in using directives without using a type from them; one type each makes them exist.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour { }
}
