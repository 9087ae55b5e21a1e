/*
 * Moves the object along the iTween path "WalkPath" at a constant rate over 100 seconds, turning
 * it to face the direction of travel. Start tweens a value from 0 to 1, and iTween hands each
 * step's value to OnUpdate.
 */
using UnityEngine;

public class LookToPath : MonoBehaviour
{
    private Vector3[] path;
    
    void Awake()
    {
    }
    
    void Start()
    {
        path = iTweenPath.GetPath("WalkPath");

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 100,
            "easetype", iTween.EaseType.linear,
            "onupdate", "OnUpdate"
        ));
    }

    void OnUpdate(float value)
    {
        Vector3 curPos = iTween.PointOnPath(path, value);
        transform.position = curPos;
        
        // A point 0.001 further along the path gives the forward direction. At value 1 there is no
        // point ahead, so the last heading is kept.
        if (value < 1f) {
            Vector3 lookPos = iTween.PointOnPath(path, value + 0.001f);
            transform.rotation = Quaternion.LookRotation(lookPos - curPos);
        }
    }
}
