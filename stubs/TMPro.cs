// Stand-in for TextMeshPro, which no registry serves: the text only.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.Behaviour
{
    public string text;
}
