// A plain stand-in for the OneSignal SDK's MiniJSON, written for this project; not the real
// library. The game imports the namespace and uses nothing in it.
namespace OneSignalPush.MiniJSON;

internal class MiniJsonMarker
{
}
