using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinsManager : Singleton<SkinsManager>
{
    public List<Skin> Skins = new List<Skin>();
    public Skin ActiveSkin;

    public Renderer Ball;
    public Image Background;

    public Dictionary<SkinColorType, Material> SharedMaterialsDictionary = new Dictionary<SkinColorType, Material>();

    private void Awake()
    {
        // Without a skin set, the first one is used.
        ChangeSkin(ActiveSkin ?? Skins[0]);
    }

    public void ChangeSkin()
    {
        // A skin not in the list gives index -1, so the first skin follows it.
        ChangeSkin(Skins[(Skins.IndexOf(ActiveSkin) + 1) % Skins.Count]);
    }

    public void ChangeSkin(Skin skin)
    {
        ActiveSkin = skin;

        Ball.material.color = skin.GetColor(SkinColorType.Ball);
        Background.sprite = skin.GetSprite(SkinColorType.Background);
        // One tint stands for the whole gradient, so both of its keys show.
        Background.color = skin.GetGradient(SkinColorType.Background).Evaluate(0.5f);

        // Materials already handed out are recoloured, so generated objects follow the skin.
        foreach (KeyValuePair<SkinColorType, Material> pair in SharedMaterialsDictionary)
        {
            pair.Value.color = GetSkinColor(pair.Key);
        }
    }

    public Material GetSharedMaterial(SkinColorType type)
    {
        Material material;
        if (!SharedMaterialsDictionary.TryGetValue(type, out material))
        {
            material = new Material();
            material.color = GetSkinColor(type);
            SharedMaterialsDictionary.Add(type, material);
        }
        return material;
    }

    private Color GetSkinColor(SkinColorType type)
    {
        if (type == SkinColorType.Tower)
        {
            return ActiveSkin.GetGradient(type).Evaluate(0);
        }

        Color color = ActiveSkin.GetColor(type);
        if (type == SkinColorType.Block)
        {
            color.a = SegmentsManager.Instance.BlockAlpha;
        }
        return color;
    }
}
