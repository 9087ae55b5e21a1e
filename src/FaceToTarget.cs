/*
 * Each frame turns this object part of the way toward the target, with strength setting how
 * quickly it closes the gap.
 */
using UnityEngine;

public class FaceToTarget : MonoBehaviour
{
    public Transform target;
    public float strength = 0.5f;

    void Update()
    {
        var to = Quaternion.LookRotation(target.position - transform.position);
        var f = Mathf.Min(strength * Time.deltaTime, 1);
        transform.rotation = Quaternion.Lerp(transform.rotation, to, f);
    }
}
