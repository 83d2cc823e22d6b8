using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorPickerPanel : Wooplex.Panels.WooPanel
{
    public SkinColorType ColorType;
    public Action<Color> OnColorChangeAction;

    public Image Preview;

    private void OnOpen()
    {
        // An action set for one opening is not kept for the next; callers set it after Open.
        OnColorChangeAction = null;
    }

    public void SetDefaultColor(Color color)
    {
        Preview.color = color;
    }

    /// <summary>
    /// Called by the picker with the chosen colour.
    /// </summary>
    public void OnColorChange(Color color)
    {
        if (OnColorChangeAction != null)
        {
            OnColorChangeAction(color);
            return;
        }

        SkinsManager.Instance.ActiveSkin.SetColor(ColorType, color);
        SkinsManager.Instance.ChangeSkin(SkinsManager.Instance.ActiveSkin);
    }
}
