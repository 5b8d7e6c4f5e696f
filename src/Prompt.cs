/*
 * Shows an on-screen prompt pinned to a world point. It scales in when the player is within
 * interactDistance of worldTarget and scales out once they are more than half a unit past it.
 * Update checks its gates in order: error state, reveal timer, linked key, running animation, then
 * completion key. Once the completion key reads true, the prompt hides if it is showing and then
 * destroys itself. Error prompts show at once, wait errorTime, then hide and destroy themselves.
 * LateUpdate moves the rect each frame to the canvas point the player controller maps worldTarget
 * to.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Prompt : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform childTransform;
    public TextMeshProUGUI textLabel;
    public Vector3 worldTarget;
    public float interactDistance = 1f;

    public string completeKey = "";
    public string linkedKey = "";

    private float showDuration = 0.5f;
    private float errorTime = 1f;

    private float currentHintTime;

    private bool showing;
    private bool animating;
    private bool completed;

    public bool isError;

    private void Awake()
    {
        // showing is false at this point, so the prompt always starts invisible until DoAnimate
        // scales it in.
        if (!showing)
        {
            childTransform.localScale = Vector3.zero;
        }
    }

    public void SetRevealTime(float time)
    {
        currentHintTime = time;
    }

    private void Update()
    {
        // Error prompts bypass every other gate; after showing, DoAnimate handles their timed hide
        // and destruction.
        if (isError)
        {
            if (!showing)
            {
                showing = true;

                Animate(showDuration, false);
            }

            return;
        }

        if (currentHintTime > 0f)
        {
            // Unscaled time keeps the reveal delay counting down even while timeScale is zero.
            currentHintTime -= Time.unscaledDeltaTime;
        }

        if (currentHintTime > 0f)
        {
            return;
        }

        if (!string.IsNullOrEmpty(linkedKey) && !PlayerController.Instance.GetKeyValue(linkedKey))
        {
            return;
        }

        // No state changes are made mid-tween; Animate would drop the request anyway.
        if (animating)
        {
            return;
        }

        if (!completed && !string.IsNullOrEmpty(completeKey))
        {
            completed = PlayerController.Instance.GetKeyValue(completeKey);

            if (completed)
            {
                StopAllCoroutines();

                if (showing)
                {
                    // The hide runs first; DoAnimate then sees completed and destroys the object.
                    Animate(showDuration, true);
                }
                else
                {
                    DOTween.Kill(this.gameObject);
                    this.transform.DOKill();

                    // Destroy is deferred to the end of the frame, so detaching first removes the
                    // prompt from its parent's children immediately.
                    this.transform.SetParent(null);
                    Destroy(this.gameObject);
                }
            }
        }

        if (completed)
        {
            return;
        }

        if (!showing)
        {
            // The show and hide distances differ by 0.5 so the prompt does not flicker at the
            // edge: with interactDistance 1 it shows at 1.0 or closer and hides only beyond 1.5,
            // measured horizontally.
            if ((PlayerController.Instance.transform.position - worldTarget).Flatten().magnitude <=
                interactDistance)
            {
                showing = true;
                
                Animate(showDuration, false);
            }
        }
        else
        {
            if ((PlayerController.Instance.transform.position - worldTarget).Flatten().magnitude >
                interactDistance + 0.5f)
            {
                showing = false;
                
                Animate(showDuration, true);
            }
        }
    }

    public void Animate(float duration, bool hide)
    {
        // Requests made while a tween runs are dropped, not queued.
        if (!animating)
            StartCoroutine(DoAnimate(duration, hide));
    }

    private IEnumerator DoAnimate(float duration, bool hide)
    {
        animating = true;

        // Targeting the sequence at the gameObject lets DOTween.Kill(gameObject) stop it.
        var sequence = DOTween.Sequence(this.gameObject);

        // Resetting the start scale makes every tween run the full 0 to 1 or 1 to 0 range.
        childTransform.localScale = hide ? Vector3.one : Vector3.zero;
        childTransform.localRotation = Quaternion.identity;

        sequence.Insert(0,
            childTransform.DOScale(hide ? 0f : 1, duration)
                .SetEase(hide ? Ease.OutQuint : Ease.OutBack));
        if (!hide)
        {
            // Showing adds a punch rotation of 5 degrees around Z with 8 vibrations over the same
            // duration.
            sequence.Insert(0,
                childTransform.DOPunchRotation(new Vector3(0, 0, hide ? -5 : 5), duration, 8, 1f)
                    .SetEase(Ease.OutBack));
        }

        yield return sequence.WaitForCompletion();

        animating = false;

        if (completed)
        {
            DOTween.Kill(this.gameObject);
            this.transform.DOKill();

            this.transform.SetParent(null);
            Destroy(this.gameObject);
        }

        // The error prompt marks itself completed before the nested hide, so that call ends by
        // destroying the object.
        if (isError && !completed)
        {
            yield return new WaitForSeconds(errorTime);

            completed = true;

            yield return DoAnimate(showDuration, true);
        }
    }

    void LateUpdate()
    {
        // Running in LateUpdate positions the prompt after the player has moved this frame.
        rectTransform.anchoredPosition = PlayerController.Instance.WorldToCanvasPoint(worldTarget);
    }

    public void SetText(string text)
    {
        textLabel.text = text;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        // The sphere is drawn around the transform rather than worldTarget.
        Gizmos.DrawWireSphere(transform.position, interactDistance);
    }
}
