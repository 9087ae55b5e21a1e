/*
 * Moves this object along world z at speed units per second.
 */
using UnityEngine;

public class TestMove : MonoBehaviour
{

    public float speed = 5f;

    void Update()
    {
        var p = transform.position;
        p.z += Time.deltaTime * speed;
        transform.position = p;
    }

}
