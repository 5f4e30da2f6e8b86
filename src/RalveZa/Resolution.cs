/*
 * A registry of named target resolutions. Each size is stored in portrait form and swapped for
 * landscape. Setting id registers the instance for lookup by id. Lookups by size search
 * allResolutions, which callers must fill, because nothing here adds to it. currentResolution
 * matches Screen.currentResolution and keeps the first non-null result; while nothing matches, it
 * retries on each read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa {
	public class Resolution
	{
		// building this class out because of this issue:
		// https://www.assetstore.unity3d.com/issue/34444/unexpected-orientation-when-using-screenorientation-autorotation
		// basically, the scene SHOULD naturally detect when the orientation is landscape or portrait based on
		// width/height ratio, and but it doesn't. I think its a bug with automatic orientation detection
		// after the first device orientation change.


		private static Dictionary<string, Resolution> idDict = new Dictionary<string, Resolution>();
		private static List<Resolution> _allResolutions = new List<Resolution>();
		private static Resolution _currentResolution;

		public Resolution ()
		{
		}

		private string _id;
		public string id {
			get { return _id; }
			// Dictionary.Add throws on a duplicate id. Giving the same instance a second id also
			// leaves its old key registered.
			set { _id = value; idDict.Add (value, this); }
		}

		private Vector2 _resolution;
		public Vector2 resolution {
			get { return _resolution; }
			set { _resolution = value; }
		}

		public float getWidth(Orientation orientation) {
			// Example: with _resolution (750, 1334), PORTRAIT gives width 750 and any other
			// orientation gives 1334.
			return (orientation == Orientation.PORTRAIT) ? _resolution.x : _resolution.y;
		}

		public float getHeight(Orientation orientation) {
			return (orientation == Orientation.PORTRAIT) ? _resolution.y : _resolution.x;
		}

		public static Resolution getById(string id) {
			Resolution r = null;
			idDict.TryGetValue (id, out r);
			return r;
		}

		public static Resolution getByResolution(Vector2 resolution) {
			return getByResolution<Vector2> (resolution);
		}

		public static Resolution getByResolution(UnityEngine.Resolution resolution) {
			return getByResolution<UnityEngine.Resolution>(resolution);
		}

		private static Resolution getByResolution<T>(T resolution) {
			// The nullable as-casts yield null for whichever type T is not, so each ?? chain falls
			// through to the matching field, or to 0.
			float width = (resolution as Vector2?)?.x ?? (resolution as UnityEngine.Resolution?)?.width ?? 0;
			float height = (resolution as Vector2?)?.y ?? (resolution as UnityEngine.Resolution?)?.height ?? 0;

			if (width == 0 || height == 0) {
				return null;
			}

			Resolution r = null;
			// Uses exact float equality on both axes, and the first match in list order wins.
			foreach (Resolution each in _allResolutions) {
				if (each.resolution.x == width) {
					if (each.resolution.y == height) {
						r = each;
						break;
					}
				}
			}
			return r;
		}

		public static Resolution currentResolution {
			get {
				if (_currentResolution == null) {
					_currentResolution = getByResolution (Screen.currentResolution);
				}
				return _currentResolution;
			}
		}

		public static List<Resolution> allResolutions {
			get { return _allResolutions; }
		}
	}
}
