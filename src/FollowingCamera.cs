/*
 * Single camera that follows a target on selected axes with an offset and eases its orthographic
 * size toward a target size. Each frame it also rebuilds camBound, the world rectangle the camera
 * shows, which IsInsideOfCamera2D tests points against. Other code reaches the camera through
 * instance. PlayCollisionAnim briefly zooms out to the maximum size and back.
 */
using UnityEngine;

public class FollowingCamera : MonoBehaviour
{
    public static FollowingCamera instance = null;            

    public GameObject player;

    Transform target;
    WaitForEndOfFrame wfef;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        cam = GetComponent<Camera>();
    }

    float targetSize;
    public Vector3 offset;
    public bool follow_x,
                follow_y,
                follow_z;
    Camera cam;
    public Camera Cam
    {
        get { return cam; }
    }
    [HideInInspector]
    public Bounds camBound, lodBound, lod0Bound;
    void Start()
    {
        target = player.transform;
        wfef = new WaitForEndOfFrame();
        targetSize = Values.Instance.InitialCameraSize;
    }

    void Update()
    {
        if (target != null)
        {
            // Axes that are not followed keep their current value.
            if (target.position + offset != transform.position)
            {
                Vector3 newPos = transform.position;
                if (follow_x)
                    newPos.x = target.position.x + offset.x;
                if (follow_y)
                    newPos.y = target.position.y + offset.y;
                if (follow_z)
                    newPos.z = target.position.z + offset.z;
                transform.position = newPos;
            }
            if (cam.orthographicSize != targetSize)
            {
                // Size changes by at most 8 units per second of scaled time, so a zoom from 5 to 9
                // takes half a second.
                cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, targetSize, 8 * Time.deltaTime);
            }
            // Bounds are refreshed only while there is a target.
            OrthographicBounds();
        }
    }

    public Vector3 GetPositionAt2D()
    {
        Vector3 temp = transform.position;
        temp.z = 0f;
        return temp;
    }
    /// <summary>
    /// With a size of 5 on a 16:9 screen, the view is 10 units high and about 17.8 wide, centred on
    /// the camera.
    /// </summary>
    public void OrthographicBounds()
    {
        float screenAspect = Screen.width / (float)Screen.height;
        float cameraHeight = cam.orthographicSize * 2;
        camBound = new Bounds(
            cam.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }
    /// <summary>
    /// Points exactly on an edge count as inside.
    /// </summary>
    public bool IsInsideOfCamera2D(Vector3 pos)
    {
        if (pos.x > camBound.max.x ||
           pos.x < camBound.min.x ||
           pos.y > camBound.max.y ||
           pos.y < camBound.min.y)
            return false;
        else
            return true;
    }

    public void SetTarget(GameObject player)
    {
        target = player.transform;
        this.player = player;
    }
    public void SetTargetCameraSize(float targetSize)
    {
        this.targetSize = targetSize;
    }

    public void PlayCollisionAnim()
    {
        StartCoroutine(CollisionAnimRoutine());
    }

    System.Collections.IEnumerator CollisionAnimRoutine()
    {
        SetTargetCameraSize(Values.Instance.MaxCameraSize);
        // The zoom-out is held for two thirds of the death animation before easing back.
        yield return new WaitForSeconds(Values.Instance.DieAnimDuration * 2f / 3f);
        SetTargetCameraSize(Values.Instance.InitialCameraSize);
    }
}
