// Stand-in for the Unity engine's UI: the UnityEngine.UI.Extensions namespace one game file imports; nothing in it is used.
namespace UnityEngine.UI.Extensions { }
