// Stand-in for the engine's text component: it holds the text that the host draws.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
