/*
 * On each enable, shows gold or ore with roughly even odds and plays the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardEffect : MonoBehaviour
{
    public Image image;
    public UnityEngine.Animation animation;

    public Sprite gold;
    public Sprite ore;

    private void OnEnable()
    {
        var sprite = Random.Range(0f, 1f) > 0.5f ? gold : ore;
        image.sprite = sprite;
        animation.Play();
    }
}
