// Stand-in for TextMeshPro's UI text: it keeps its text; nothing is rendered.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
