using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RalveZa;
using UnityEngine;

public static class UnityExtensions
{
	/// <summary>
	/// Depth-first by levels: all direct children are checked before any grandchild, so a shallower
	/// match wins. Returns null when nothing matches.
	/// </summary>
	public static UnityEngine.Transform FindChildRecursive(this Transform t, string name)	// method expects that child names are unique !
	{
		foreach (Transform child in t)
			if (child.gameObject.name == name)
				return child;
		foreach (Transform child in t)
		{
			Transform result = child.FindChildRecursive(name);
			if (result != null)
				return result;
		}
		return null;
	}
	
	// because Transform only provides iteration through GetEnumerator, but this allocates one object AND boxes the Transform.
	// See http://forum.unity3d.com/threads/why-does-transform-iteration-allocate-memory.197217/
	// The API changed slightly after the cited forum thread and now GetChildren is no longer allocation free.
	public static Transform[] GetChildren (this Transform t)
	{
		List <Transform> children = new List<Transform>();
		foreach (Transform child in t)
			children.Add(child);
		return children.ToArray();
	}
	
	// search for Wildcard patterns or Regular Expressions in children

	// search pattern supports Wildcards (character '*' is a placeholder for any amount of other characters)
	// root node is not included in the pattern (first '/' in the given pattern starts with the first child node)
	public static Transform[] FindChildrenBySearchPattern (this Transform t, string pathSearchPattern)
	{
		// Only '*' and '?' are translated; every other character is matched literally, and the
		// pattern is anchored to the whole path.
		var regex = WildcardToRegex (pathSearchPattern);
		return t.FindChildrenByRegex (regex);

	}

	// search pattern uses regular expressions
	// root node is not included in the pattern (first '/' in the given pattern starts with the first child node)
	public static Transform[] FindChildrenByRegex (this Transform t, string regex)
	{
		return t.FindChildrenByRegex (new Regex (regex));
	}

	// search pattern uses regular expressions
	// root node is not included in the pattern (first '/' in the given pattern starts with the first child node)
	public static Transform[] FindChildrenByRegex (this Transform t, Regex regex)
	{
		var result = new List <Transform>();
		RegexSearchRecursive (t, t, regex, result);
		return result.ToArray();
	}

	private static Regex WildcardToRegex (string pattern)
	{
		var re = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
		return new Regex (re);
	}

	private static void RegexSearchRecursive (Transform startParent, Transform t, Regex regex, List <Transform> result)
	{
		foreach (Transform child in t)
		{
			// Children are visited before their parent, so deeper matches come first in the
			// result.
			RegexSearchRecursive (startParent, child, regex, result);
		}
		// we don't want the root transform name to be included in search patterns,
		// so we use GetPath with startParent NOT t for evaluation
		var path = t.gameObject.GetPath (startParent);	// for the startParent check !!!
		// The root itself has an empty path, so it only matches patterns that accept the empty
		// string, such as "*".
		if (regex.IsMatch (path))
			result.Add (t);
	}

	/// <summary>
	/// Builds the full path from the scene root, for example "Root/Arm/Hand". With the tag set,
	/// each level carries "(Active)" or "(Inactive)".
	/// </summary>
	public static string GetPath (this GameObject go, bool includeActiveInactiveTag = false)
	{
		string path = go.name;
		if (includeActiveInactiveTag)
			path += go.activeSelf ? "(Active)" : "(Inactive)";
		if (go.transform.parent == null)
			return path;
		else
		{
			string parentPath = go.transform.parent.gameObject.GetPath (includeActiveInactiveTag);
			return string.Format ("{0}/{1}", parentPath, path);
		}
	}

	public static string GetPath (this GameObject go, Transform relativeTo)
	{
		if (go.transform == relativeTo)
			return string.Empty;
		// IsChildOf is also true for the object itself, but that case has already returned the
		// empty string above.
		if (!go.transform.IsChildOf (relativeTo))
		{
			RalveZa.Logger.Error (GetPath (go) + " is not a child of " + GetPath (relativeTo.gameObject));
			return go.name;
		}
		// Recursion stops at relativeTo, so the parent is never null here for a real descendant.
		var path = go.transform.parent.gameObject.GetPath (relativeTo);	// this returns { } for direct children of relativeTo
		if (string.IsNullOrEmpty(path))
			return go.name;
		return string.Format ("{0}/{1}", path, go.name);
	}
	
	public static void FinishCurrentAnimation(this Animator animator)
	{
		var stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		var hash = stateInfo.fullPathHash;
		// A normalized time of 1 jumps the state on layer 0 to its end.
		animator.Play(hash, 0, 1);
	}
	
	/// <summary>
	/// Samples the curve only over time 0 to 1 with numSamples straight segments; zero samples
	/// gives 0. scaleX stretches time before distances are measured.
	/// </summary>
	public static float CalcArcLength(this AnimationCurve c, int numSamples, float scaleX = 1.0f, float scaleY = 1.0f)
	{
		float total = 0f;
		Vector2 lastPoint = new Vector2(0f, c.Evaluate(0f));
		// The start point has x of 0, so scaleX has no effect on it.
		lastPoint.y *= scaleY;

		for (int i = 1; i <= numSamples; ++i)
		{
			float time = ((float)i) / ((float)numSamples);
			Vector2 curr = new Vector2(time, c.Evaluate(time));
			curr.x *= scaleX;
			curr.y *= scaleY;
			float dist = Vector2.Distance(lastPoint, curr);
			total += dist;
			lastPoint = curr;
		}

		return total;
	}

	public static Vector3 RandomPosition(this Bounds b)
	{
		Vector3 res;
		// Random.Range with floats includes both ends, so the point can lie on the box surface.
		res.x = UnityEngine.Random.Range(b.min.x, b.max.x);
		res.y = UnityEngine.Random.Range(b.min.y, b.max.y);
		res.z = UnityEngine.Random.Range(b.min.z, b.max.z);
		return res;
	}
	
	/// <summary>
	/// Projects all eight corners and takes their 2D extent in viewport units (0 to 1 on screen).
	/// Depth is dropped, so corners behind the camera still count.
	/// </summary>
	public static Rect CalcViewportRect(this Bounds b, Camera camera)
	{
		var c = b.center;
		var e = b.extents;

		var screenBounds = new Vector2[8] {
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x-e.x, c.y-e.y, c.z-e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x+e.x, c.y-e.y, c.z-e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x-e.x, c.y-e.y, c.z+e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x+e.x, c.y-e.y, c.z+e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x-e.x, c.y+e.y, c.z-e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x+e.x, c.y+e.y, c.z-e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x-e.x, c.y+e.y, c.z+e.z)),
			(Vector2)camera.WorldToViewportPoint(new Vector3(c.x+e.x, c.y+e.y, c.z+e.z))
		};

		var min = screenBounds[0];
		var max = screenBounds[0];
		foreach (var v in screenBounds) {
			min = Vector2.Min (min, v);
			max = Vector2.Max (max, v);
		}

		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
