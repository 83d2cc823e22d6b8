/*
 * On start, takes the active skin's block colour, or the tower gradient at progress over required
 * progress when ShouldUseGradient is set. It then fades every child mesh from that colour, blended
 * toward white, back to the colour over Duration seconds, and destroys its object.
 */
using System.Collections;
using UnityEngine;

public class DestroyAnimationBehaviour : MonoBehaviour
{
    public bool ShouldUseGradient;
    public float WhiteAmount;
    public float Duration = 0.5f;

    private void Start()
    {
        Skin skin = SkinsManager.Instance.ActiveSkin;
        Color color = skin.GetColor(SkinColorType.Block);
        if (ShouldUseGradient)
        {
            // The tower gradient at the level's progress, so the colour follows the descent.
            color = skin.GetGradient(SkinColorType.Tower).Evaluate(LevelManager.Instance.GetCurrentProgress() / LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress);
        }

        StartCoroutine(Fade(color));
    }

    private IEnumerator Fade(Color color)
    {
        // WhiteAmount is clamped to 0–1; for example, 0.5 starts the fade halfway to white.
        Color startColor = Color.Lerp(color, Color.white, Mathf.Clamp01(WhiteAmount));
        var renderers = GetComponentsInChildren<MeshRenderer>();
        for (float time = 0; time < Duration; time += Time.deltaTime)
        {
            foreach (MeshRenderer meshRenderer in renderers)
            {
                meshRenderer.material.color = Color.Lerp(startColor, color, time / Duration);
            }
            yield return null;
        }

        Destroy(gameObject);
    }
}
