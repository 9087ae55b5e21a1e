/*
 * Moves a camera along waypoints, which are the children of the path transform, and then reveals a
 * monster in front of it. Awake caches the waypoint positions once. MoveCameraAlongPath drives a
 * 0-to-1 iTween value whose OnUpdate callback places and turns the camera, adding a walking bob.
 * DisplayMonster then places the monster 20 units ahead, plays the encounter particles and scales
 * it in. The camera transform is held in a field only while that coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class BattlePath : MonoBehaviour {
    static string GIZMOS_ICON = "iTweenIcon.tif";
    static float WALK_HEIGHT_SCALE = 0.125f;
    static float WALK_SPEED = 7.50f;

    public Transform path;
    public GameObject monster;
    public Color pathColor = Color.cyan;
    public float time = 5;
    public iTween.EaseType easeType = iTween.EaseType.linear;

    private Vector3[] nodePositions;
    private Transform cameraTransform;

    /// <summary>
    /// Runs in the editor only: each child of path gets an icon, and the children are drawn as one
    /// iTween path.
    /// </summary>
    void OnDrawGizmos() {
        Transform[] waypoints = new Transform[path.childCount];
        int i = 0;
        foreach (Transform t in path) {
            Gizmos.DrawIcon(t.position, GIZMOS_ICON);
            waypoints[i] = t;
            i++;
        }
        iTween.DrawPath(waypoints);
    }

    void Awake() {
        monster.SetActive(false);

        // Positions are copied at Awake, so moving the children later does not change the route.
        nodePositions = new Vector3[path.childCount];
        int i = 0;
        foreach (Transform t in path) {
            nodePositions[i] = t.position;
            i++;
        }
    }

    public IEnumerator MoveCameraAlongPath(Transform cameraTransform) {
        this.cameraTransform = cameraTransform;
        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
                "from"    , 0          ,
                "to"      , 1          ,
                "time"    , time       ,
                "easetype", easeType   ,
                "onupdate", "OnUpdate" 
            ), (options) => { iTween.ValueTo(gameObject, options); }
        ));
        yield return StartCoroutine(DisplayMonster());
        this.cameraTransform = null;
    }

    private void OnUpdate(float value) {
        Vector3 position = iTween.PointOnPath(nodePositions, value);
        // At value 1 there is no point further along the path, so the rotation from the previous
        // update is kept. Below 1, the camera looks at a point 0.001 further along.
        if (value < 1) {
            Vector3 forwardPosition = iTween.PointOnPath(nodePositions, value + 0.001f);
            cameraTransform.rotation = Quaternion.LookRotation(forwardPosition - position);
        }
        // The bob is a sine wave of amplitude 0.125 driven by Time.time, so the camera height
        // varies by up to 0.125 above and below the path.
        position.y += WALK_HEIGHT_SCALE * Mathf.Sin(Time.time * WALK_SPEED);
        cameraTransform.position = position;
    }

    IEnumerator DisplayMonster() {
        Vector3 monsterPosition = cameraTransform.transform.position + cameraTransform.transform.forward * 20;
        // Only x and z come from the point ahead, and the monster keeps its own height.
        monster.transform.position = new Vector3(monsterPosition.x, monster.transform.position.y, monsterPosition.z);
        monster.transform.LookAt(cameraTransform.transform);
        StartCoroutine(GameManager.Instance().PlayEncounterParticle());
        yield return new WaitForSeconds(1.0f);
        monster.SetActive(true);
        monster.transform.localScale = Vector3.zero;
        yield return StartCoroutine(iTweenCoroutinizer.Run(iTween.Hash(
            "scale", new Vector3(1, 1, 1),
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutBack
        ), (options) => { iTween.ScaleTo(monster, options); }));
    }
}
