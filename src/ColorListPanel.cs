/*
 * Debug panel for editing the active skin live. It cycles the background sprite, switches skins,
 * and opens ColorPickerPanel for ball, block, obstacle or gradient endpoint colours. Gradient
 * edits go through UpdateGradientColor, which writes a rebuilt key into the active skin and
 * reapplies it with ChangeSkin, and PanelUpdate repaints the four swatches from the current
 * gradients. The background gradient treats key 1 as top and key 0 as bottom, while the tower
 * gradient uses key 0 as top and key 1 as bottom.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;

public class ColorListPanel : WooPanel
{
    public RawImage TopButton;
    public RawImage BotButton;

    public RawImage TowerTopButton;
    public RawImage TowerBotButton;
    public List<Sprite> Backgrounds;

    #region Callbacks

    private void OnInit()
    {
    }

    #endregion

    #region Private methods

    public void OnNextBackgroundClick()
    {
        // FindIndex gives -1 when the current background sprite is not in Backgrounds, and the
        // wrap below then turns that into 0.
        int sourceIndex = Backgrounds.FindIndex(el => el == SkinsManager.Instance.ActiveSkin.GetSprite(SkinColorType.Background));

        // Steps forward and wraps to the start, so with 3 backgrounds index 2 goes to 0, and -1
        // also becomes 0.
        sourceIndex = sourceIndex < Backgrounds.Count - 1 ? sourceIndex + 1 : 0;

        int targetSkinSpriteIndex = SkinsManager.Instance.ActiveSkin.Sprites.FindIndex(el => el.SkinColorType == SkinColorType.Background);
        SkinSprite targetSkinSprite = SkinsManager.Instance.ActiveSkin.Sprites[targetSkinSpriteIndex];
        targetSkinSprite.Sprite = Backgrounds[sourceIndex];
        // The entry is copied out, edited and stored back into the list, which keeps the change
        // even when SkinSprite is a value type.
        SkinsManager.Instance.ActiveSkin.Sprites[targetSkinSpriteIndex] = targetSkinSprite;

        // Passing the edited active skin back to ChangeSkin applies the new background.
        SkinsManager.Instance.ChangeSkin(SkinsManager.Instance.ActiveSkin);
    }

    public void OnNextSkinClick()
    {
        SkinsManager.Instance.ChangeSkin();
    }

    #endregion

    private void OnOpen()
    {
    }

    private void OnOpenEnd()
    {
    }

    private void OnClose()
    {
    }

    private void OnCloseEnd()
    {
    }

    public void OnBallButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        // These three buttons set only ColorType, whereas the gradient buttons supply an
        // OnColorChangeAction and a starting colour.
        cp.ColorType = SkinColorType.Ball;
    }

    public void OnBlockButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        cp.ColorType = SkinColorType.Block;
    }

    public void OnObstacleButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        cp.ColorType = SkinColorType.Obstacle;
    }

    public void OnGradientTopButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        // Index 1 at time 1 targets the gradient's end key, and the picker starts from that key's
        // current colour.
        cp.OnColorChangeAction = color => UpdateGradientColor(SkinColorType.Background, color, 1, 1);
        cp.SetDefaultColor(SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Background).colorKeys[1].color);
    }

    public void OnTowerTopButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        cp.OnColorChangeAction = color => UpdateGradientColor(SkinColorType.Tower, color, 0, 0);
        cp.SetDefaultColor(SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Tower).colorKeys[0].color);
    }

    public void OnTowerBotButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        cp.OnColorChangeAction = color => UpdateGradientColor(SkinColorType.Tower, color, 1, 1);
        cp.SetDefaultColor(SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Tower).colorKeys[1].color);
    }

    public void UpdateGradientButtons()
    {
        TopButton.color = SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Background).colorKeys[1].color;
        BotButton.color = SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Background).colorKeys[0].color;

        TowerTopButton.color = SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Tower).colorKeys[0].color;
        TowerBotButton.color = SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Tower).colorKeys[1].color;
    }

    /// <summary>
    /// Replaces the key at index with a new key at time, so each caller passes a matching pair, (0,
    /// 0) or (1, 1). Gradient.colorKeys returns a copy, so the array is rebuilt and assigned back
    /// as a whole. Editing the copy's elements alone would leave the gradient unchanged. The
    /// gradient entry is then stored back into the skin's list and the skin is reapplied.
    /// </summary>
    private void UpdateGradientColor(SkinColorType colorType, Color color, int index, float time)
    {
        int targetSkinGradientIndex = SkinsManager.Instance.ActiveSkin.Gradients.FindIndex(el => el.SkinColorType == colorType);
        SkinGradient targetSkinGradient = SkinsManager.Instance.ActiveSkin.Gradients[targetSkinGradientIndex];

        var gradient = targetSkinGradient.Gradient;
        var colorKeys = gradient.colorKeys;

        var colorKeysList = colorKeys.ToList();
        colorKeysList[index] = new GradientColorKey(color, time);

        colorKeys = colorKeysList.ToArray();
        gradient.colorKeys = colorKeys;

        targetSkinGradient.Gradient = gradient;
        SkinsManager.Instance.ActiveSkin.Gradients[targetSkinGradientIndex] = targetSkinGradient;

        SkinsManager.Instance.ChangeSkin(SkinsManager.Instance.ActiveSkin);
    }

    public void OnGradientBottomButtonClick()
    {
        ColorPickerPanel cp = PanelManager.Open<ColorPickerPanel>();
        cp.OnColorChangeAction = color => UpdateGradientColor(SkinColorType.Background, color, 0, 0);
        cp.SetDefaultColor(SkinsManager.Instance.ActiveSkin.GetGradient(SkinColorType.Background).colorKeys[0].color);
    }

    /// <summary>
    /// Repainting the swatches here keeps them in step with colours changed through the picker.
    /// </summary>
    private void PanelUpdate()
    {
        UpdateGradientButtons();
    }
}
