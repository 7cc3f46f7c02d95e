/*
 * Camera follow script that registers itself as the static instance read by other scripts. In the
 * "room_craft" scene, Start fits the viewport to a 1.775 aspect ratio, adding bars top and bottom
 * or at the sides. LateUpdate moves the camera a fixed fraction toward the target's x and y each
 * frame.
 */
using UnityEngine;


public class FollowTarget : MonoBehaviour {


	public static FollowTarget instance;
	public static FollowTarget In
	{
		get { return FollowTarget.instance;}
	}
	public Transform target = null;
    private Vector3 velocity = Vector3.zero;
	public float smoothTime = 0.15f;

    void Start()
    {
		instance = this;
        if (Application.loadedLevelName == "room_craft")
        {

            float targetaspect = 1.775f;
            float windowaspect = (float)Screen.width / Screen.height;
            // For example, 1024x768 gives 1.333/1.775 ≈ 0.751, so the height becomes 0.751 and y
            // becomes 0.124. A 1920x1080 screen gives ≈1.0017, so the width becomes ≈0.998.
            float scaleheight = windowaspect / targetaspect;
            Camera camera = GetComponent<Camera>();

            if (scaleheight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleheight;
                rect.x = 0;
                rect.y = (1.0f - scaleheight) / 2.0f;

                camera.rect = rect;
            }
            else
            {
                float scalewidth = 1.0f / scaleheight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
        }
    }


    void LateUpdate () {
		if (target == null)
		{	
			// Nothing moves until a target is assigned, for example by
			// ConnectAndJoinRandom.OnJoinedRoom.
			return;	
		}
		
        Vector3 point = target.position;
		// Keeps the camera's own depth so it is not pulled onto the target's plane.
		point.z = transform.position.z;
        // Each frame covers 15% of the remaining distance, so how fast the camera catches up
        // depends on the frame rate.
        transform.position = Vector3.Lerp(transform.position, point, smoothTime);
    }

}
