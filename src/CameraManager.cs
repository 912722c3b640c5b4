/*
 * Saves the camera's clear flags and culling mask in Awake so PauseRendering can blank them (clear
 * nothing, cull every layer) and ResumeRendering can restore them; Awake must run before either
 * call.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraManager : MonoBehaviour 
{
	protected Camera cam;
	public Camera Camera
	{
		get
		{
			return cam;
		}
	}
	
	int originalCullingMask;
	CameraClearFlags originalClearFlags;

	#region Public API

	public void PauseRendering()
	{
		cam.clearFlags = CameraClearFlags.Nothing;
		cam.cullingMask = 0;
	}

	public void ResumeRendering()
	{
		cam.clearFlags = originalClearFlags;
		cam.cullingMask = originalCullingMask;
	}
	
	#endregion

	#region Setup / Destroy

	void Awake()
	{
		cam = GetComponent<Camera>();
		originalCullingMask = cam.cullingMask;
		originalClearFlags = cam.clearFlags;
	}

	#endregion




}
