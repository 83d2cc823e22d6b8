// A plain stand-in for the Unity engine's UnityEngine.EventSystems, written for this project; not
// the real engine.
namespace UnityEngine.EventSystems;

public class PointerEventData
{
    public Vector2 position;
}

public interface IEventSystemHandler
{
}

public interface IPointerDownHandler : IEventSystemHandler
{
    void OnPointerDown(PointerEventData eventData);
}

public interface IPointerUpHandler : IEventSystemHandler
{
    void OnPointerUp(PointerEventData eventData);
}
