/*
 * Application-wide events are declared here as signals: camera and FPS setup requests, context
 * removal, scene loading and two start phases. Property changes are also signalled, with a payload
 * naming the property, its old and new values, and the object that changed.
 */
using System;

namespace RalveZa
{
	using strange.extensions.context.api;
	using strange.extensions.signal.impl;

	public class AddCoreCamerasSignal : Signal 
	{}

	public class AddFpsSignal : Signal
	{}

	public class ContextRemovedSignal : Signal<IContext>
	{}

	public class PropertyChangeSignal : Signal<PropertyChangeSignalData>
	{
	}

	public class PropertyChangeSignalData
	{
		/// <summary>
		/// The values are stored as plain objects, so listeners must cast them back to their real
		/// types.
		/// </summary>
		public PropertyChangeSignalData (String property, object oldValue, object newValue, object source)
		{
			this.property = property;
			this.oldValue = oldValue;
			this.newValue = newValue;
			this.source = source;
		}

		public string property { get; set; }
		public object oldValue { get; set; }
		public object newValue { get; set; }
		public object source { get; set; }
	}

	public class SceneLoadedSignal : Signal<Scene>
	{
	}

	public class StartDelayedSignal : Signal 
	{}

	public class StartSignal : Signal 
	{}
}
