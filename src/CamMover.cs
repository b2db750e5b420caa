using UnityEngine;
using System.Collections;

/// <summary>
/// Moves and zooms the house builder's orthographic camera: onto a spot while it is chosen or
/// collected, back out, and aside while the view switches between houses.
/// </summary>
public class CamMover : MonoBehaviour {

    public float selectSize = 2.5f;
    public float selectTime = 0.5f;
    /// <summary>
    /// Added to a selected spot so that it sits clear of the option panel.
    /// </summary>
    public Vector3 selectOffset = Vector3.zero;
    public float sideDistance = 2f;
    public float sideTime = 0.4f;

    private Camera cam;
    // A newer move ends an older one, which checks this each frame.
    private int moveCount = 0;

    void Awake() {
        cam = GetComponent<Camera>();
    }

    public void moveToPosCustom(GameObject target, float size, float time) {
        moveToPosCustom(target.transform.position, size, time);
    }

    public void moveToPosCustom(Vector3 pos, float size, float time) {
        StartCoroutine(move(pos, size, time));
    }

    /// <summary>
    /// Centres on where the chosen structure will stand, which is where its preview appears;
    /// groups without a structure fall back to the marker.
    /// </summary>
    public void moveToPosOnSelect(GameObject marker, BuildingGroup bg) {
        Vector3 pos = marker.transform.position;
        BuildGroupContainer bgc = HouseBuilder.getHouseBuilder().getGroup(bg);
        if (bgc != null && bgc.group.Length > 0) {
            pos = bgc.group[0].transform.position;
        }
        moveToPosOnSelect(pos);
    }

    public void moveToPosOnSelect(Vector3 pos) {
        moveToPosCustom(pos + selectOffset, selectSize, selectTime);
    }

    /// <summary>
    /// Swings the view aside and back, ending where it started so that the house switch that
    /// follows, under a cloud, keeps the same view.
    /// </summary>
    public IEnumerator moveToSide(bool left) {
        Vector3 home = transform.position;
        float size = cam.orthographicSize;
        Vector3 side = home + (left ? Vector3.left : Vector3.right) * sideDistance;
        yield return move(side, size, sideTime / 2f);
        yield return move(home, size, sideTime / 2f);
    }

    /// <summary>
    /// Position and zoom change in one loop so they stay in step; the zoom is an orthographic
    /// size, which no NGUI tween drives.
    /// </summary>
    private IEnumerator move(Vector3 pos, float size, float time) {
        int id = ++moveCount;
        Vector3 fromPos = transform.position;
        Vector3 toPos = new Vector3(pos.x, pos.y, fromPos.z);
        float fromSize = cam.orthographicSize;
        float t = 0f;
        while (t < time) {
            float k = Mathf.SmoothStep(0f, 1f, t / time);
            transform.position = Vector3.Lerp(fromPos, toPos, k);
            cam.orthographicSize = Mathf.Lerp(fromSize, size, k);
            yield return null;
            if (id != moveCount) yield break;
            t += Time.deltaTime;
        }
        transform.position = toPos;
        cam.orthographicSize = size;
    }
}
