// A plain stand-in for TextMesh Pro, written for this project; not the real library.
namespace TMPro;

public class TextMeshProUGUI : UnityEngine.UI.Graphic
{
    public string text = "";
}
