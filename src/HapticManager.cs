using UnityEngine;

public class HapticManager : Singleton<HapticManager>
{
    public enum FeedbackType
    {
        LightHaptic,
        Perfect,
        Heavy
    }

    public void Vibrate(FeedbackType type)
    {
        // The device has one vibration, so every type uses it.
        Handheld.Vibrate();
    }
}
