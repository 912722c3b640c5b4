/*
 * On Awake, also in edit mode, sets the canvas scaler to weigh width and height equally on screens
 * at least 1.85 times as wide as tall, and to match width alone otherwise. The lazily cached
 * components also give the canvas's scaled size.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( CanvasScaler ) )]
[ExecuteInEditMode]
public class CanvasScalerManager : MonoBehaviour
{
	CanvasScaler scaler;
	CanvasScaler Scaler
	{
		get
		{
			if( scaler == null )
			{
				scaler = GetComponent<CanvasScaler>();
			}
			
			return scaler;
		}
	}
	
	RectTransform _rt;
	RectTransform Rt
	{
		get
		{
			if( _rt == null )
			{
				_rt = GetComponent<RectTransform>();
			}
			
			return _rt;
		}
	}

	public float ActualWidth
	{
		get
		{
			return ( ( Rt.rect.width * Rt.localScale.x ) );
		}
	}

	public float ActualHeight
	{
		get
		{
			return ( ( Rt.rect.height * Rt.localScale.y ) );
		}
	}

	void AdjustForAspectRatio()
	{
		float aspect = GetScreenAspect();
		
		if( aspect >= 1.85f )
		{
			Scaler.matchWidthOrHeight = .5f;
		}
		else
		{
			Scaler.matchWidthOrHeight = 0;
		}
	}
	
	float GetScreenAspect()
	{
		// A zero-height screen gives aspect 0, which picks width matching.
		if( Screen.height == 0 )
			return 0;
		
		return (float)Screen.width / Screen.height;
	}
	
	void Awake()
	{
		AdjustForAspectRatio();
	}
}
