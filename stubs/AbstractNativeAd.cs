// A plain stand-in for the ads SDK's native ad base behaviour, written for this project; nothing
// uses its members, so it has none.
using UnityEngine;

public abstract class AbstractNativeAd : MonoBehaviour
{
}
