// A plain stand-in for the Unity engine's UnityEngine.Purchasing, written for this project; not the
// real engine. The game imports the namespace and uses nothing in it.
namespace UnityEngine.Purchasing;

internal class PurchasingMarker
{
}
