// A plain stand-in for the Unity engine's UnityEngine.UI, written for this project; not the real
// engine. Nothing is drawn.
namespace UnityEngine.UI;

public abstract class Graphic : Behaviour
{
    public Color color = Color.white;
}

public class Image : Graphic
{
    public float fillAmount = 1;
    public Sprite sprite;
}

public class RawImage : Graphic
{
}

public class Slider : Behaviour
{
    public float value;
}
