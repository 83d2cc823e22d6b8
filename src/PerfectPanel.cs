/*
 * Shows a perfect-streak meter. UpdatePerfect sets the fill image's amount, then fades the
 * background, label and fill in when progress is above zero, or out when it is zero. isFading
 * blocks a new fade until the current one ends. NearMiss punches the background's scale, and
 * PanelUpdate copies HitCount into its text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class PerfectPanel : Wooplex.Panels.WooPanel
{
    public Image FillImage;
    public Image BackgroundImage;
    public TextMeshProUGUI PerfectText;
    public int HitCount;
    public TextMeshProUGUI HitCountText;
    public Transform ball;
    private bool isFading;
    public void UpdatePerfect(float progress)
    {
        if (FillImage == null || HitCountText == null)
        {
            if (FillImage == null)
                Debug.Log("Fill Image is null");
            if (HitCountText == null)
                Debug.Log("HitCountText is null");
            return;
        }
        FillImage.fillAmount = progress;

        // isFading stays true until the 0.2 s fill fade completes. Calls made during that time
        // only update fillAmount.
        if (progress > 0 && !isFading)
        {
            BackgroundImage.DOFade(0.2f, 0.2f);
            ShowText();
            FillImage.DOFade(1f, 0.2f).OnComplete(() => isFading = false);
            isFading = true;
            HitCountText.enabled = true;
        }
        else if (progress == 0 && !isFading)
        {
            HideImages();
            // A zero that arrives while a fade is running skips this branch, so HitCount and the
            // counter text are left unchanged.
            HitCount = 0;
            HitCountText.enabled = false;
        }
    }

    public void NearMiss()
    {
        // DOKill(true) completes any running punch first, so the new punch starts from the end
        // scale instead of stacking on a partial one.
        BackgroundImage.transform.DOKill(true);
        BackgroundImage.transform.DOPunchScale(Vector3.one * 1.2f, 1, 5, 0.5f);
    }

    public void ShowText()
    {
        PerfectText.DOFade(1f, 0.2f);
    }

    public void HideText()
    {
        PerfectText.DOFade(0, 0.2f);
    }

    public void HideImages()
    {
        isFading = true;
        BackgroundImage.DOFade(0f, 0.2f);
        HideText();
        FillImage.DOFade(0, 0.2f).OnComplete(() => isFading = false);
    }


    private void OnInit()
    {
  
    }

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

    private void PanelUpdate()
    {
        HitCountText.text = HitCount.ToString();
    }

    
}
