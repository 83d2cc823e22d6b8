/*
 * Floating text that animates once and then destroys itself. ShowPopup sets the text, then over
 * Duration moves it up by UpDistance in local space, fades it out and punches its scale. When the
 * fade completes, the GameObject is destroyed. The color overload sets the color and then
 * delegates.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TextPopUp : MonoBehaviour
{
    [System.Serializable]
    public class Settings
    {
        public float UpDistance = 0.5f;
        public float PunchScale = 0.5f;
        public float Duration = 1f;
    }

    private TextMeshProUGUI textField;

    [SerializeField] private Settings settings;

    public void ShowPopup(string text)
    {
        textField.text = text;

        Vector3 position = transform.localPosition;
        position.y += settings.UpDistance;
        GetComponent<RectTransform>().DOLocalMove(position, settings.Duration);
        textField.DOFade(0, settings.Duration).OnComplete(() => Destroy(gameObject));

        textField.transform.DOPunchScale(Vector3.one * settings.PunchScale, settings.Duration, 10, 1);
    }

    public void ShowPopup(string text, Color color)
    {
        textField.color = color;
        ShowPopup(text);
    }

    private void Awake()
    {
        // textField is cached here, so ShowPopup must run after Awake. Instantiate runs Awake on
        // an active prefab before returning, which is why ScorePanel can call ShowPopup at once.
        textField = GetComponent<TextMeshProUGUI>();
    }
}
