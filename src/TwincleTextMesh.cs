using UnityEngine;
using System.Collections;

/// <summary>
/// Blinks a text mesh the same way; Commit is needed for the alpha change to show.
/// </summary>
public class TwincleTextMesh : MonoBehaviour
{
    private tk2dTextMesh textMesh;
    public float duration = 0.5f;
    
    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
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
        Color color = textMesh.color;
        // Any nonzero alpha goes to 0, and 0 goes to fully opaque.
        color.a = color.a == 0f ? 1 : 0;
        textMesh.color = color;
        textMesh.Commit();
    }
}
