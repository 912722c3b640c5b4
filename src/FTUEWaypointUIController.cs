using UnityEngine;

//Controls the ui arrow that appears during FTUE to guide the user's movement.
public class FTUEWaypointUIController : MonoBehaviour
{
    [SerializeField] private Transform uiArrow;
    private Camera cam;

    public void Initialize(Camera mainCamera)
    {
        cam = mainCamera;
    }

    //Returns weather of not the arrow is currently showing
    public bool DrawUIArrowOffscreen(CelestialBody celestialBody)
    {
        // The arrow hides when the target is on screen or the player is inside its gravity
        // distance; false means it is not shown.
        Transform target = celestialBody.BodyGeometry.transform;
        if (IsOnscreen(target.position) || celestialBody.DistanceToPlayer < celestialBody.GravityDistance) {
            uiArrow.gameObject.SetActive(false);
            return false;
        }

        // Some math often used to find a point that is closer to the screen than the target
        // This is used to draw the edges correctly
        var screenCenter = cam.transform.position + (cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 1f)) - cam.transform.position).normalized;
        // Both points are one unit from the camera, so the search lies on a short segment from
        // screen centre toward the target.
        var targetLine = cam.transform.position + (target.position - cam.transform.position).normalized;

        Debug.DrawLine(cam.transform.position, screenCenter, Color.blue);
        Debug.DrawLine(cam.transform.position, targetLine, Color.red);

        // The segment is walked in 5000 steps, and the last step still on screen gives the arrow
        // position at the edge.
        int divisions = 5000;
        Vector3 lastPoint = screenCenter;

        // This loop keeps adding divisions to define a point on target's direction
        // It also checks for the point to enter the screen
        for (int i = 0; i < divisions; i++) {
            //Finds a position closer to the target
            var point = Vector3.Lerp(screenCenter, targetLine, (1.0f / divisions) * i);
            Debug.DrawLine(cam.transform.position, point, Color.green);

            // If the point is still onscreen, keep adding points
            if (IsOnscreen(point)) {
                lastPoint = point;
            } else {
                uiArrow.gameObject.SetActive(true);

                //There is no way to calculate an exact point A in an edge (screen ends).
                //Can find a nearby point B offscreen, and a B' onscreen.  A and A' have a strait line between the center.
                //All we need to do is check if the points can be reflected, giving us A* or A'*
                //Having such a point, we can calculate an intersection of the line (crossing center) and the screen shape.
                var endPointOnScreen = cam.WorldToScreenPoint(lastPoint);
                var beginPointOnScreen = cam.WorldToScreenPoint(point);
                uiArrow.gameObject.transform.position = endPointOnScreen;

                // Corners are checked first, using a band of one twentieth of the screen height;
                // on a 1080-pixel-high screen that is 54 pixels.
                int margin = cam.pixelHeight / 20;
                if (beginPointOnScreen.y > cam.pixelHeight - margin && beginPointOnScreen.x > cam.pixelWidth - margin) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 45);
                } else if (beginPointOnScreen.y < margin && beginPointOnScreen.x < margin) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 225);
                } else if (beginPointOnScreen.y < margin && beginPointOnScreen.x > cam.pixelWidth - margin) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 315);
                } else if (beginPointOnScreen.y > cam.pixelHeight - margin && beginPointOnScreen.x < margin) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 135);
                } else if (beginPointOnScreen.y > cam.pixelHeight) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 90);
                } else if (beginPointOnScreen.y < 0) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 270);
                } else if (beginPointOnScreen.x < 0) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 180);
                } else if (beginPointOnScreen.x > cam.pixelWidth) {
                    uiArrow.localRotation = Quaternion.Euler(0, 0, 0);
                }
                return true;
            }
        }
        // Reached only if every step stays on screen, in which case the arrow is left as it was.
        return false;
    }

    private bool IsOnscreen(Vector3 worldPoint)
    {
        var screenPoint = cam.WorldToScreenPoint(worldPoint);
        // A positive z is required because points behind the camera still project to screen
        // coordinates.
        return screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < cam.pixelWidth
                                 && screenPoint.y > 0 && screenPoint.y < cam.pixelHeight;
    }
}
