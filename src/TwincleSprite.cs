/*
 * Blinks a tk2d sprite by toggling its alpha between 0 and 1 every duration seconds for as long as
 * the component is enabled. The first toggle happens only after one full duration.
 */
using UnityEngine;
using System.Collections;

public class TwincleSprite : MonoBehaviour
{
    private tk2dBaseSprite sprite;
    public float duration = 0.5f;
    
    void Awake()
    {
        // ToggleAlpha depends on this sprite, so the component needs a tk2dBaseSprite on the same
        // object.
        sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null) {
            Debug.LogError("Sprite Not Found");
        }
    }

    void OnEnable()
    {
        StartCoroutine(Twincle());
    }

    void OnDisable()
    {
        // Ends the blink at once, so a later enable runs only the one it starts.
        StopAllCoroutines();
    }

    IEnumerator Twincle()
    {
        while (enabled) {
            yield return new WaitForSeconds(duration);
            ToggleAlpha();
        }
    }

    void ToggleAlpha()
    {
        Color color = sprite.color;
        // Any nonzero alpha, such as 0.5, becomes 0, and 0 becomes 1, so a partly transparent
        // sprite blinks between invisible and fully opaque.
        color.a = color.a == 0f ? 1 : 0;
        sprite.color = color;
    }
}
