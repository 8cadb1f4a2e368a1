// A plain stand-in for the Unity engine (UnityEngine.UI), the host of BRICK BREAKER, which can't be had here.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
