/*
 * Works the colour list and colour picker panels and checks where colours land: ball and platform
 * materials, the background image and its gradient, and the centre cylinder. It also checks the
 * settings panel's mute, leaderboard and button animation, the start panel's cross promo, and
 * which sounds each mute type silences. A list button chooses a target, and the picker's next
 * colour goes to that target.
 */
using UnityEngine;
using UnityEngine.UI;
using Wooplex.Panels;
using Xunit;

public class LookTests : GameTest
{
    private readonly ColorListPanel list;
    private readonly ColorPickerPanel picker;

    public LookTests()
    {
        // The list is opened for every test, while the picker is only looked up.
        list = PanelManager.Open<ColorListPanel>();
        picker = PanelManager.GetPanel<ColorPickerPanel>();
    }

    [Fact]
    public void ColorListPanelChangesSkinBackgroundColoursAndGradients()
    {
        Image background = SkinsManager.Instance.Background;
        // One skin step gives a green ball and white blocks at alpha 0.2.
        list.OnNextSkinClick();
        Assert.Equal(Color.green, Material(SkinColorType.Ball).color);
        Assert.Equal(new Color(1, 1, 1, 0.2f), Material(SkinColorType.Block).color);
        list.OnNextBackgroundClick();
        list.OnNextBackgroundClick();
        // Two background clicks land on the second sprite in the list.
        Assert.Same(list.Backgrounds[1], background.sprite);

        // Red goes to the gradient top and blue to the tower top, each through the button clicked
        // just before.
        list.OnGradientTopButtonClick();
        picker.OnColorChange(Color.red);
        list.OnTowerTopButtonClick();
        picker.OnColorChange(Color.blue);
        Program.Frame();
        Assert.Equal(Color.red, list.TopButton.color);
        // The background is expected halfway from white to red.
        Assert.Equal(Color.Lerp(Color.white, Color.red, 0.5f), background.color);
        Assert.Equal(Color.blue, list.TowerTopButton.color);
        Assert.Equal(Color.blue, Object.FindObjectOfType<CentreCylinderBehaviour>().GetComponent<Renderer>().sharedMaterial.color);
    }

    // The gradient button's action must not carry into the next opening; a Block colour keeps BlockAlpha.
    [Theory]
    [InlineData(SkinColorType.Ball, 1)]
    [InlineData(SkinColorType.Block, 0.2f)]
    [InlineData(SkinColorType.Obstacle, 1)]
    public void ColourButtonAfterAGradientButtonRecoloursItsType(SkinColorType type, float alpha)
    {
        list.OnGradientBottomButtonClick();
        // The array is indexed by the enum value, so Ball, Block and Obstacle must be 0, 1 and 2
        // in this order.
        new System.Action[] { list.OnBallButtonClick, list.OnBlockButtonClick, list.OnObstacleButtonClick }[(int)type]();
        picker.OnColorChange(Color.red);
        Program.Frame();
        // Red lands on the chosen type, and a block keeps its 0.2 alpha. The gradient bottom stays
        // white, so the gradient target did not take the colour.
        Assert.Equal(new Color(1, 0, 0, alpha), Material(type).color);
        Assert.Equal(Color.white, list.BotButton.color);
    }

    [Fact]
    public void SettingsMuteShowTheLeaderboardAndCrossPromoAndAnimateTheButton()
    {
        UIPanel ui = PanelManager.GetPanel<UIPanel>();
        AudioSource audio = AudioManager.Instance.GetComponent<AudioSource>();
        // Sound starts on, so the on sprite is shown. This one toggle swaps the sprites and keeps
        // the bounce silent for the rest of the test.
        Assert.True(ui.AudioButton.SriteOn.enabled && !ui.AudioButton.SriteOff.enabled);
        ui.TurnOnOffMusic();
        Assert.True(ui.AudioButton.SriteOff.enabled && !ui.AudioButton.SriteOn.enabled);
        ui.OpenGameCenter();
        PanelManager.GetPanel<StartPanel>().ShowLeaderboard();
        // The settings button and the start panel each open the leaderboard once.
        Assert.Equal(2, Social.LeaderboardShownCount);
        PanelManager.Close<StartPanel>();
        Assert.Equal("HideCrossPromo", VoodooSauce.Calls[^1]);
        PanelManager.Open<StartPanel>();
        Assert.Equal("ShowCrossPromo", VoodooSauce.Calls[^1]);

        ButtonSettingAnimationBehaviour settings = Object.FindObjectOfType<ButtonSettingAnimationBehaviour>();
        // The first round opens the settings menu (open = 1) and the second closes it (open = 0).
        // After 1.3 s the icon is at 180° and the sub-buttons at x 130, 260 and 390, or all at 0.
        for (int open = 1; open >= 0; open--)
        {
            settings.PlayAnimation();
            Program.Play(1.3f, () => false, () => false);
            Assert.Equal(180 * open, settings.SettingIcon.eulerAngles.z, 3);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(130 * (i + 1) * open, settings.SubButtoms[i].localPosition.x, 3);
            }
        }
        // The ball bounced all the while, silently.
        Assert.Empty(audio.PlayedClips);
    }

    // Master mutes every sound; Music alone leaves the bounce's sound effect.
    [Theory]
    [InlineData(AudioManager.AudioType.Master, false)]
    [InlineData(AudioManager.AudioType.Music, true)]
    [InlineData(AudioManager.AudioType.SFX, false)]
    public void MutingATypeSilencesTheBounceUnlessItIsMusic(AudioManager.AudioType type, bool heard)
    {
        AudioManager.Instance.ToggleMute(type);
        Program.Play(0.75f, () => false, () => false);
        // Three quarters of a second holds at least one bounce, which is heard only when Music
        // alone is muted.
        Assert.Equal(heard, AudioManager.Instance.GetComponent<AudioSource>().PlayedClips.Count > 0);
    }

    // The ball's material, or that of a block or an obstacle part of the top platform.
    private static Material Material(SkinColorType type)
    {
        // The ball's material is read from its own renderer.
        if (type == SkinColorType.Ball)
        {
            return Object.FindObjectOfType<JumpingBehaviour>().GetComponent<Renderer>().material;
        }
        SegmentBehaviour segment = StackFallManager.Instance.Segments[0];
        // For Block this returns the first non-obstacle part, and for Obstacle the first obstacle
        // part. It returns null when the top platform has no such part.
        foreach (Transform part in segment.transform)
        {
            if (segment.IsObstacle(part.gameObject) == (type == SkinColorType.Obstacle))
            {
                return part.GetComponent<Renderer>().sharedMaterial;
            }
        }
        return null;
    }
}
