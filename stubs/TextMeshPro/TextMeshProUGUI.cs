// Stand-in for TextMeshPro (TMPro): a UI text that keeps its string, color and enabled state.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
