/*
 * Shows progress as a row of indicator images, one per unit of the current level's required
 * progress. Initialize rebuilds the row under indicatorsContainer and dims every indicator.
 * Setting Fill clamps to 0..1, and CorrectFilling then brightens the first share of indicators and
 * dims the rest. The alpha limits are 0–255 values scaled to Color's 0–1 range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class StageProgressSlider : ProgressSlider
{
    [SerializeField] private Transform indicatorsContainer;
    [SerializeField] private Image indicatorPrefab;
    private List<Image> indicators = new List<Image>(8);
    [SerializeField, Range(0, 255)] private int indicatorAlhpaMin = 128;
    [SerializeField, Range(0, 255)] private int indicatorAlhpaMax = 192;
    [SerializeField, Range(0, 1)] private float fill = 0.75f;

    private void SetIndicatorAlpha(int index, float alpha)
    {
        Color col = indicators[index].color;
        col.a = alpha;
        indicators[index].color = col;
    }

    public void CorrectFilling()
    {
        // The cast truncates. With 5 indicators and fill 0.75, 3.75 becomes 3 bright and 2 dim.
        // Fill 1 lights all of them.
        int filledCount = (int)(indicators.Count * fill);
        for (int i = 0; i < filledCount; ++i)
            SetIndicatorAlpha(i, indicatorAlhpaMax / 255f);

        for (int i = filledCount; i < indicators.Count; ++i)
            SetIndicatorAlpha(i, indicatorAlhpaMin / 255f);
    }

    public float Fill
    {
        set
        {
            fill = Mathf.Clamp01(value);
            CorrectFilling();
        }

        get
        {
            return fill;
        }
    }

    public override void Initialize()
    {
        base.Initialize();

        // Destroy is deferred to the end of the frame, so the old indicators remain alongside the
        // new ones until then.
        for (int i = indicatorsContainer.childCount - 1; i >= 0; --i)
            Destroy(indicatorsContainer.GetChild(i).gameObject);

        indicators.Clear();

        // A fractional requirement is truncated, e.g. 4.5 gives 4 indicators.
        int indicatorsCount = (int)LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress;

        for (int i = 0; i < indicatorsCount; ++i)
            indicators.Add(Instantiate(indicatorPrefab, indicatorsContainer));

        // The rebuilt row starts fully dim, and the stored fill is not shown again until Fill is
        // set.
        for (int i = 0; i < indicators.Count; ++i)
            SetIndicatorAlpha(i, indicatorAlhpaMin / 255f);
    }
}
