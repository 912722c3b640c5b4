/*
 * Applies the start alpha at once, then tweens the canvas group's alpha to the target over the
 * given seconds.
 */
using UnityEngine;

public static class LeanTweenHelper
{
	public static LTDescr CanvasGroupAlpha( GameObject gameObject, CanvasGroup canvasGroup, float fromAlpha, float newAlpha, float time )
	{
		canvasGroup.alpha = fromAlpha;
		return LeanTween.value( gameObject, ( float val ) => { canvasGroup.alpha = val; }, fromAlpha, newAlpha, time );
	}
}
