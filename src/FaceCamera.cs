using UnityEngine;

public class FaceCamera : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		// Looks up the main camera every frame; this requires PlayerShip.Instance to exist.
		transform.LookAt( PlayerShip.Instance.MainCamera.Camera.transform );
	}
}
