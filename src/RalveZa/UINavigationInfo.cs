/*
 * A serializable description of one UI navigation step. It holds an operation type, a target given
 * either by ViewId or by view name, a route, and an animation flag.
 */
using System;
using UnityEngine;

namespace RalveZa {

	[Serializable]
	public class UINavigationInfo {
		public UINavigationOperationType operationType;
		public ViewId viewId;
		public string viewName = string.Empty;
		public String route = string.Empty;
		public bool animated;

		public UINavigationInfo(){
		}

		public UINavigationInfo(UINavigationOperationType operationType, string viewName, bool animated = true) {
			this.operationType = operationType;
			this.viewName = viewName;
			this.animated = animated;
		}

		/// <summary>
		/// Called with only an operation type, this gives viewId ViewId.INVALID and animated true.
		/// Neither constructor sets route, so it keeps its empty initial value.
		/// </summary>
		public UINavigationInfo(UINavigationOperationType operationType, ViewId viewId = ViewId.INVALID,  bool animated = true) {
			this.operationType = operationType;
			this.viewId = viewId;
			this.animated = animated;
		}
	}
}
