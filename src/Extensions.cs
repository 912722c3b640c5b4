/*
 * Extension helpers for type casts, list copying and functional list operations, button wiring,
 * rich-text formatting, ship-class icons, LeanTween glue and coroutine-based scheduling. The list
 * functions build new lists and leave the input alone, except Append, which adds in place and
 * returns the same list for chaining. Scheduling helpers start coroutines on the MonoBehaviour
 * they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Extensions 
{
	public static T CastToType<T>( this object obj )
	{
		// A null obj is never "is T", so null always throws here rather than returning default.
		if( obj is T )
		{
			return ( T )obj;
		}
		
		throw new System.ArgumentException( "The obj was not of type " + typeof( T ).ToString() );
	}

	public static List<T> GetListCopy<T>( this List<T> list )
	{
		return new List<T>( list );
	}
	
	public static T PickOne<T>( this List<T> items )
	{
		return items[Utilities.RandomInt( 0, items.Count - 1 )];
	}

	public static void SetAction(this Button button, UnityAction action)
	{
		// Clearing first makes repeated calls replace the action instead of stacking it; any
		// ButtonSFX on the button is set up again afterwards.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(action);

		ButtonSFX sfx = button.GetComponent<ButtonSFX>();
		if( sfx == null )
		{
			return;
		}

		sfx.SetUpSFX();
	}

	public static string PrettyPrint<T, T2>(this Dictionary<T, T2> dict)
	{
		// Each entry becomes "[key: value]" and the fold appends each one after a space in key
		// enumeration order, so {a:1, b:2} gives " [a: 1] [b: 2]" with a leading space.
		return new List<T>(dict.Keys)
			.Map<T, string>((key) => "[" + key.ToString() + ": " + dict[key].ToString() + "]")
			.Fold<string, string>((str, acc) => acc + " " + str, string.Empty);
	}

	public static string Italic(this string str)
	{
		return "<i>" + str + "</i>";
	}

	public static string Bold(this string str)
	{
		return "<b>" + str + "</b>";
	}

	public static string Color(this string str, string colorStr)
	{
		if(colorStr == null)
		{
			return str;
		}
		// If str already has color tags, they are dropped and the whole text is recoloured instead
		// of nesting tags; the text and other markup around them are kept.
		Regex colorRegex = new Regex(@"\<color=[^>]*\>(.*?)\<\/color\>", RegexOptions.IgnoreCase);
		Match m = colorRegex.Match(str);
		if(m.Success)
		{
			// Example: "<color=red>hi</color>!" with "blue" becomes "<color=blue>hi!</color>",
			// since the recursive call finds no tags left and wraps once.
			return colorRegex.Replace(str, "$1").Color(colorStr);
		}
		return "<color=" + colorStr + ">" + str + "</color>";
	}

	public static string LowercaseWrap(this string str)
	{
		return "~" + str + "~";
	}
	
	public static Image SetAlpha(this Image image, float newAlpha)
	{
		Color c = image.color;
		Color newColor = new Color( c.r, c.g, c.b, newAlpha );
		
		image.color = newColor;
		
		return image;
	}

	public static Text SetAlpha(this Text text, float newAlpha)
	{
		Color c = text.color;
		Color newColor = new Color( c.r, c.g, c.b, newAlpha );
		
		text.color = newColor;
		
		return text;
	}
	
	public static string Reference(this ItemType type)
	{
		switch( type ) {
			case ItemType.Commodity:
				return "commodity";
			case ItemType.Ship:
				return "ship";
			case ItemType.HardCurrency:
				return "hard_currency";
		}
		
		return null;
	}

	public static bool EqualOrBetterThan( this ShipData.ClassType classType, ShipData.ClassType otherClassType )
	{
		// Compares the enum's underlying values, so which class counts as better follows the
		// declaration order of ClassType.
		return classType >= otherClassType;
	}

	public static Sprite Icon( this ShipData.ClassType classType )
	{
		switch( classType )
		{
			case ShipData.ClassType.S:
				return Resources.Load<Sprite>( "ShipClassIcons/class-s" );
			case ShipData.ClassType.A:
				return Resources.Load<Sprite>( "ShipClassIcons/class-a" );
			case ShipData.ClassType.B:
				return Resources.Load<Sprite>( "ShipClassIcons/class-b" );
			case ShipData.ClassType.C:
				return Resources.Load<Sprite>( "ShipClassIcons/class-c" );
			default:
				// Any class other than S, A, B or C falls back to the generic item sprite.
				return Resources.Load<Sprite>( "Items/default" );
		}
	}

	#region Functions

	public static List<T> ToList<T>( this T[] array )
	{
		return new List<T>( array );
	}

	public static T SafeFind<T>( this List<T> list, Predicate<T> predicate )
	{
		try
		{
			// Only ArgumentNullException, which List.Find throws for a null predicate, is caught;
			// a missing match already yields default(T).
			return list.Find( predicate );
		}
		catch( ArgumentNullException )
		{
			return default( T );
		}
	}
	public static List<T> Append<T>(this List<T> list, T item)
	{
		list.Add(item);
		return list;
	}

	public static List<T> Where<T>(this List<T> list, Func<T, bool> filterFunc)
	{
		List<T> filteredCopy = new List<T>();
		foreach (T item in list)
		{
			if (filterFunc(item))
			{
				filteredCopy.Add(item);
			}
		}
		return filteredCopy;
	}

	public static List<T2> Map<T, T2>(this List<T> list, Func<T, T2> mapFunc)
	{
		List<T2> newList = new List<T2>();
		foreach (T item in list)
		{
			newList.Add(mapFunc(item));
		}
		return newList;
	}

	public static T2 Fold<T, T2>(this List<T> list, Func<T, T2, T2> foldFunc, T2 initial = default(T2))
	{
		T2 accumulator = initial;
		foreach (T item in list)
		{
			// The item comes first and the accumulator second, the reverse of LINQ's Aggregate
			// order.
			accumulator = foldFunc(item, accumulator);
		}
		return accumulator;
	}

	public static bool IsEmpty<T>(this List<T> list)
	{
		return list.Count == 0;
	}

	public static T First<T>(this List<T> list)
	{
		// First, Second and Last index directly and throw ArgumentOutOfRangeException on lists too
		// short for them.
		return list[0];
	}

	public static T Second<T>(this List<T> list)
	{
		return list[1];
	}

	public static T Last<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}
	#endregion

	#region Lean Tween

	public static LTDescr GetTween( this int tweenId )
	{
		return LeanTween.descr( tweenId );
	}
	public static LTDescr Continue( this LTDescr tween, ActionQueue queue )
	{
		// Advances the queue when the tween finishes, so a queue step can wait on a tween.
		return tween.setOnComplete(() =>
		{
			queue.Continue();
		});
	}
	
	#endregion

	#region Timing Utilities

	public static void ScheduleOnComplete(this Animator animator, string clipName, UnityAction onComplete)
	{
		// The delay is the clip length, so an unknown clip name schedules the action after a zero
		// delay.
		MonoBehaviour mono = animator.GetComponent<MonoBehaviour>();
		mono.Schedule(animator.GetClipLength(clipName), onComplete);
	}

	public static float GetClipLength(this Animator animator, string clipName)
	{
		foreach (var clip in animator.runtimeAnimatorController.animationClips)
		{
			// Returns the length of the first clip whose name matches exactly, or 0 when none
			// matches.
			if (clip.name != clipName)
			{
				continue;
			}

			return clip.length;
		}

		return 0f;
	}

	public static MonoBehaviour Schedule(this MonoBehaviour mono, float delay, UnityAction action)
	{
		mono.StartCoroutine(DelayedCall(action, delay));
		return mono;
	}

	static IEnumerator DelayedCall(UnityAction action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public static MonoBehaviour OnEndOfFrame(this MonoBehaviour mono, UnityAction action, int numberOfFrames = 1)
	{
		mono.StartCoroutine(OnEndOfFrame(action, numberOfFrames));
		return mono;
	}

	static IEnumerator OnEndOfFrame(UnityAction action, int numberOfFrames)
	{
		// With one frame the action runs at the end of the current frame; zero or fewer runs it at
		// once, inside StartCoroutine.
		for( int i = 0; i < numberOfFrames; i++ ) {
			yield return new WaitForEndOfFrame();
		}
		action();
	}
	
	#endregion
}
