// Stand-in for the Unity engine's UI and TextMeshPro (no renderer here): they keep what they show.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }
}
