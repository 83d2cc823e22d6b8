/*
 * Shows level progress on a UI Slider. Setting Fill clamps the value to 0..1, stores it and copies
 * it to the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class FillProgressSlider : ProgressSlider
{
    [SerializeField, Range(0, 1)] private float fill = 0.75f;
    [SerializeField] private Slider slider;

    public float Fill
    {
        set
        {
            fill = Mathf.Clamp01(value);
            slider.value = fill;
        }

        get
        {
            return fill;
        }
    }
}
