/*
 * Fades the screen by tweening the image material's "_Dark" float, starting with a one-second fade
 * from dark to clear. Update keeps the image square, sized to the longer screen side.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour
{
    public Image image;
    private bool fading;

    void Start()
    {
        image.enabled = true;
        Fade(1, false);
    }

    void Update()
    {
        if (image == null)
        {
            return;
        }

        // At 1920x1080 the image becomes 1920x1920; the comparison avoids writing sizeDelta every
        // frame.
        int max = Mathf.Max(Screen.width, Screen.height);

        Vector2 sizeDelta = new Vector2(max, max);
        if (image.rectTransform.sizeDelta != sizeDelta)
        {
            image.rectTransform.sizeDelta = sizeDelta;
        }
    }

    public void Fade(float duration, bool darken)
    {
        // A new fade replaces the running coroutine and its tween, so the latest request sets the
        // final direction.
        if (fading)
        {
            StopAllCoroutines();
            DOTween.Kill(this);
            fading = false;
        }

        if (!fading)
            StartCoroutine(DoFade(duration, darken));
    }

    private System.Collections.IEnumerator DoFade(float duration, bool darken)
    {
        fading = true;
        
        // Targeting the sequence at this component lets DOTween.Kill(this) in Fade stop it.
        var sequence = DOTween.Sequence(this);

        // Darkening ramps 0 to 1 and lightening 1 to 0, both with InOutCubic easing.
        sequence.Append(DOVirtual.Float(darken ? 0 : 1, darken ? 1 : 0, duration, x =>
        {
            image.material.SetFloat("_Dark", x);
        }).SetEase(Ease.InOutCubic));
        
        yield return sequence.WaitForCompletion();
        
        fading = false;
    }
}
