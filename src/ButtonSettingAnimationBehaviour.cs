/*
 * Opens or closes a settings menu with DOTween. Each PlayAnimation call flips IsOpen, rotates the
 * icon, and slides each sub-button along local X.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ButtonSettingAnimationBehaviour : MonoBehaviour
{
    public bool IsOpen;
    public Transform SettingIcon;
    public float time = 1f;
    public float shift = 130f;
    public List<Transform> SubButtoms = new List<Transform>();

    public void PlayAnimation()
    {
        IsOpen = !IsOpen;
        SettingIcon.DOKill();
        var direction = IsOpen ? 1 : 0;
        SettingIcon.DORotate(Vector3.forward * 180 * direction, time);
        for (int i = 0; i < SubButtoms.Count; i++)
        {
            SubButtoms[i].DOKill();
            // When open, sub-button i goes to local X shift*(i+1), e.g. 390 for i=2 with shift
            // 130. When closed, all of them return to 0.
            SubButtoms[i].DOLocalMoveX(shift * direction + (shift * i * direction), time);
        }
    }
}
