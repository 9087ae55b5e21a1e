/*
 * On start, replaces the tk2d text mesh's text with the translation of key and can rescale it for
 * chosen system languages. scaleLanguages and scales are parallel arrays matched by index, so
 * scales needs an entry for each listed language.
 */
using UnityEngine;

public class LocalizeTextMesh : MonoBehaviour
{
    public string key;
    public string[] scaleLanguages;
    public float[] scales;

    void Start()
    {
        tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
        if (textMesh == null) {
            Debug.Log("No mesh found");
            return;
        }
        
        string str = Utils.Translate(key);
        // The mesh is left untouched only when the text already matches and no per-language
        // scaling is configured.
        if (textMesh.text.Equals(str) && scaleLanguages.Length == 0) {
            return;
        }

        textMesh.text = str;

        if (scaleLanguages.Length > 0) {
            LanguageManager languageManager = LanguageManager.Instance;
            string systemLanguage = languageManager.GetSystemLanguage();

            // With scaleLanguages ["Japanese"] and scales [0.8], a system language of "Japanese"
            // gives idx 0 and scale (0.8, 0.8, 1). An unlisted language keeps the current scale.
            int idx = System.Array.IndexOf(scaleLanguages, systemLanguage);
            if (idx != -1) {
                float scale = scales[idx];
                textMesh.scale = new Vector3(scale, scale, 1f);
            }
        }
            
        textMesh.Commit();
    }
}
