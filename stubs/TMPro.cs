// Stand-in for TextMeshPro, written from the calls of the scripts in src/: a label's text only.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.Component
{
    public string text;
}
