/*
 * A registry of scenes keyed by id, by build index and by an optional context-view tag, filled in
 * as each Scene is constructed. The first constructor call creates the three static dictionaries,
 * so lookups need at least one Scene to exist. contextView finds the tagged object that carries a
 * strange ContextView.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using System.Collections.Generic;

namespace RalveZa {
	public class Scene {
		private static Dictionary<string, Scene> idDict;
		private static Dictionary<int, Scene> indexDict;
		private static Dictionary<string, Scene> contextDict;

		public Scene(string id, int index, string path, string contextViewTag = null) {
			if (idDict == null) {
				idDict = new Dictionary<string, Scene> ();
			}
			if (indexDict == null) {
				indexDict = new Dictionary<int, Scene> ();
			}
			if (contextDict == null) {
				contextDict = new Dictionary<string, Scene> ();
			}
			// The id and index setters add to their dictionaries, so a repeated id, index or tag
			// makes Dictionary.Add throw.
			this.id = id;
			this.index = index;
			this.path = path;
			_contextView = contextViewTag;
			if (contextViewTag != null) {
				contextDict.Add (contextViewTag, this);
			}
		}

		private string _id;
		public string id {
			get { return _id; }
			set { _id = value; idDict.Add(value, this); }
		}

		private int _index;
		public int index {
			get { return _index; }
			set { _index = value; indexDict.Add (value, this); }
		}

		private string _path;
		public string path {
			get { return _path; }
			set { _path = value; }
		}

		private bool _loaded = false;
		public bool loaded {
			get { return _loaded; }
			set { _loaded = value; }
		}

		public string fileName {
			// Example: id "Menu" with path "Scenes/" gives "Menu.unity" and "Scenes/Menu.unity".
			// The path must carry its own trailing separator.
			get { return id + ".unity"; }
		}

		public string pathWithFileName {
			get { return path + fileName; }
		}

		public string _contextView;

		public IContextView contextView {
			get { 
				return GameObjectUtil.GetTaggedGameObjectWithComponent<ContextView> (_contextView);
			}
		}

		public static Scene getById(string id) {
			Scene scene = null;
			// Only this lookup logs a miss as an error; all three lookups return null when the key
			// is absent.
			if (!idDict.TryGetValue (id, out scene)) {
				Logger.Error (string.Format("Could not find scene with ID '{0}'", id));
			}
			return scene;
		}

		public static Scene getByIndex(int index) {
			Scene scene = null;
			indexDict.TryGetValue (index, out scene);
			return scene;
		}

		public static Scene getByContextTag(string contextTag) {
			Scene scene = null;
			contextDict.TryGetValue (contextTag, out scene);
			return scene;
		}
	}
}
