/*
 * Counts hits on a rock, punching its scale and rotation each time, and at zero hp records a game
 * key and destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class Rock : MonoBehaviour
{
    public int hp = 3;

    public void HitRock()
    {
        hp--;
        transform.DOPunchScale(transform.localScale * 1.1f, 0.2f).SetEase(Ease.OutBack);
        transform.DOPunchRotation(new Vector3(0f, 50f, 0f), 0.2f).SetEase(Ease.OutBack);

        if (hp <= 0)
        {
            // Stops the punch tweens just started so they don't outlive the destroyed object.
            transform.DOKill();
            PlayerController.Instance.SetGameKey("rock-destroyed", true);
            Destroy(gameObject);
        }
    }
}
