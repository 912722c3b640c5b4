/*
 * Rotates the camera pivot from pan-area input each frame, unless a snap-back tween is running or
 * rotation is decoupled. While decoupled, LateUpdate pins the world rotation captured at
 * decoupling, so the pivot ignores its parent's rotation. Recoupling tweens the local rotation
 * back to the serialized default over a quarter second, and snapBackTweenId tracks that tween so
 * input and decoupling can see or cancel it. The lock-camera button shows only when the camera is
 * off its default, coupled and not snapping back.
 */
using UnityEngine;

public class CameraGimbal : MonoBehaviour 
{
	[SerializeField] Vector3 defaultRotation;

	/// <summary>
	/// Null when no snap-back tween runs; it is cleared by the tween's completion callback or when
	/// decoupling cancels the tween.
	/// </summary>
	int? snapBackTweenId;

	public bool CameraIsFree
	{
		get
		{
			return transform.localRotation != Quaternion.Euler( defaultRotation );
		}
	}

	Quaternion? decoupledRotation;
	public bool CameraIsRotationDecoupled
	{
		get
		{
			return decoupledRotation != null;
		}
	}
	public bool SnapBackTweenHasValue
	{
		get
		{
			return snapBackTweenId != null;
		}
	}

	Vector3 startingLocalPosition;
	
	#region Public

	public void DecoupleRotationFromPlayer()
	{
		if( snapBackTweenId != null ) {
			LeanTween.cancel( snapBackTweenId.Value );
			snapBackTweenId = null;
		}

		decoupledRotation = transform.rotation;
	}

	public void RecoupleRotationToPlayer()
	{
		decoupledRotation = null;
		if( snapBackTweenId == null ) {
			SnapBackToDefaultRotation( true );
		}
	}

	public void SnapBackToDefaultRotation(bool tween = false)
	{
		GameController.Instance.PanArea.Reset();

		if( tween ) {
			snapBackTweenId = LeanTween.rotateLocal( gameObject, defaultRotation, 0.25f ).setEase( LeanTweenType.easeOutCubic ).setOnComplete( () => {
				snapBackTweenId = null;
				transform.localRotation = Quaternion.Euler( defaultRotation );
			}).id;
		} else {
			transform.localRotation = Quaternion.Euler( defaultRotation );
		}
	}

	public void ResetLocalPosition()
	{
		transform.localPosition = startingLocalPosition;
	}

	#endregion
	
	
	#region Private

	void Rotate( float x, float y )
	{
		if( snapBackTweenId != null || CameraIsRotationDecoupled ) {
			return;
		}

		float z = 0.0f;
		Vector3 euler = new Vector3( y, x, z );
		
		transform.Rotate( euler );
	}

	#endregion
	

	#region Event Handlers

	void Start()
	{
		SnapBackToDefaultRotation();
		startingLocalPosition = transform.localPosition;
	}

	void LateUpdate () 
	{
		if( CameraIsRotationDecoupled ) {
			transform.rotation = decoupledRotation.Value;
			GameController.Instance.RedrawAllTargetDiamonds();
		}
	}
	
	void Update () 
	{
		if( GameController.Instance.PanArea.HasValue )
		{
			Rotate( GameController.Instance.PanArea.GetXAxis(), GameController.Instance.PanArea.GetYAxis() );
		}

		// Deferred to end of frame so the button check sees the rotation after LateUpdate has
		// applied any decoupled rotation.
		this.OnEndOfFrame(() => {
			if( CameraIsFree && !CameraIsRotationDecoupled && snapBackTweenId == null ) {
				GameController.Instance.ShowLockCameraButton();
			} else {
				GameController.Instance.HideLockCameraButton();
			}
		});
	}
	#endregion
}
