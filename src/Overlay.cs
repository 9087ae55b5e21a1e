/*
 * Draws a circular fill from a progress between 0 and 1 by rotating two half masks. Above 0.5 only
 * the left mask turns; at or below it only the right one does.
 */
using UnityEngine;

public class Overlay : MonoBehaviour
{
    public tk2dUIMask maskToRotateLeft;
    public tk2dUIMask maskToRotateRight;

    private float _progress;
    public float progress {
        get {
            return _progress;
        }
        set {
            _progress = Mathf.Clamp(value, 0, 1);
            UpdateUI();
        }
    }

    void Awake() {
        progress = 1f;
    }

    private void UpdateUI() {
        if (progress > 0.5f) {
            maskToRotateRight.transform.localRotation = Quaternion.identity;
            // Example: progress 0.75 gives 180 - 180 * 0.25 / 0.5 = 90 degrees.
            maskToRotateLeft.transform.localRotation = Quaternion.Euler(0f, 0f, 180f - 180f * (progress - 0.5f) / 0.5f);
        } else {
            maskToRotateRight.transform.localRotation = Quaternion.Euler(0f, 0f, 180f - 180f * progress / 0.5f);
            maskToRotateLeft.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        }
    }
}
