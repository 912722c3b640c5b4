using UnityEngine;

public class MainCameraManager : CameraManager 
{
	#region Inspector
	
	[SerializeField] CameraManager skyboxCameraManager;
	[SerializeField] float maxNearClipPlane;
	[SerializeField] float minNearClipPlaneLargeBody;
	[SerializeField] float minNearClipPlaneSmallBody;
	[SerializeField] float regularFOV;
	[SerializeField] float maxFOV;
	[SerializeField] Color warpOverlayColor;
	[SerializeField] Skybox skybox;
	[SerializeField] Material system1Skybox;
	[SerializeField] Material system2Skybox;
	[SerializeField] Material system3Skybox;
	
	#endregion
	

	#region Public

	public const float MIN_SPEED_FOR_FOV = 20000.0f;
	public const float MAX_SPEED_FOR_FOV = 500000.0f;
	
	const float TIME_TO_SWITCH_CLIP_PLANES = 1.0f;
	float timeToSwitchToMaxClipPlane;
	
	#endregion
	
	
	
	#region Public API

	// Much like the player, another rule:  Space is Big!
	//   So, this method's purpose is to tell the camera to decrease its near-clipping
	//   facilities to make sure that when the player is staring at a body that is
	//   very close, that body is not "clipped" out of existence when the player gets too close.
	//   Furthermore, there is a delay in which clip planes get switched back as to avoid
	//   flickering issues when there is two objects rapidly getting closer and further away from
	//   the player.
	public void SetMinClipPlane(bool verySmallBody)
	{
		// Only switches to the close plane when the delay has expired; while it is pending,
		// repeated calls just restart the 1 s delay.
		if( timeToSwitchToMaxClipPlane <= 0 )
		{
			UseCloseClipPlane( verySmallBody ? minNearClipPlaneSmallBody : minNearClipPlaneLargeBody );
		}
		timeToSwitchToMaxClipPlane = TIME_TO_SWITCH_CLIP_PLANES;
	}

	public void SetFOVBySpeed( float speed )
	{
		// At or below 20000 the FOV returns to regular; the warp colour effect is not updated on
		// this path.
		if( speed <= MIN_SPEED_FOR_FOV )
		{
			if( cam.fieldOfView != regularFOV )
			{
				SetFOV( regularFOV );
			}
			
			return;
		}
		
		float maxFOVDelta = maxFOV - regularFOV;
		// Fraction of the way between the speed bounds, e.g. speed 260000 gives (260000 - 20000) /
		// 480000 = 0.5, halfway between regularFOV and maxFOV.
		float newFOVMultiplier = ( speed - MIN_SPEED_FOR_FOV ) / ( MAX_SPEED_FOR_FOV - MIN_SPEED_FOR_FOV );
		
		GameController.Instance.ColorEffect.SetColorEffect( warpOverlayColor, Mathf.Clamp01( newFOVMultiplier ), true );
		
		// The clamp keeps the FOV at maxFOV above 500000 speed.
		float newFOV = Mathf.Clamp( regularFOV + ( newFOVMultiplier * maxFOVDelta ), regularFOV, maxFOV );
		SetFOV(newFOV);
	}
	#endregion
	
	
	#region Lifecycle
	
	void Start()
	{
		SetSkybox();
		UseFarClipPlane();
	}
	
	void Update()
	{
		if( timeToSwitchToMaxClipPlane > 0.0f )
		{
			timeToSwitchToMaxClipPlane -= Time.deltaTime;
			if( timeToSwitchToMaxClipPlane <= 0.0f )
			{
				UseFarClipPlane();
			}
		}
	}
	#endregion
	
	#region Private Methods
	void SetSkybox()
	{
		// Other scenes keep the skybox material set in the inspector.
		switch( LevelManager.Instance.CurrentSceneName )
		{
			case "SolarSystem1":
				skybox.material = system1Skybox;
				break;
			case "SolarSystem2":
				skybox.material = system2Skybox;
				break;
			case "SolarSystem3":
				skybox.material = system3Skybox;
				break;
		}
	}
	
	void SetFOV( float fov )
	{
		cam.fieldOfView = fov;
		
		// The skybox camera is kept at the same FOV so the background scales with the foreground.
		skyboxCameraManager.Camera.fieldOfView = fov;
	}

	void UseCloseClipPlane( float dist )
	{
		cam.nearClipPlane = dist;
	}
	
	void UseFarClipPlane()
	{
		cam.nearClipPlane = maxNearClipPlane;
	}

	#endregion
}
