// Stand-in for Unity's UI Image, beside UnityEngine.cs.
namespace UnityEngine.UI;

public class Image : Behaviour
{
    public Material material = new Material();
    public RectTransform rectTransform => (RectTransform)transform;
}
