/*
 * Whenever a collider leaves this trigger, the corridor moves 80 units forward along z.
 */
using UnityEngine;

public class DungeonCorridor : MonoBehaviour
{
    private static readonly int offsetZ = 80;

    void OnTriggerExit(Collider other) {
        Vector3 position = transform.position;
        position.z += offsetZ;
        transform.position = position;
    }
}
