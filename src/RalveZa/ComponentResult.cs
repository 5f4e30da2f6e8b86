namespace RalveZa {
	/**
		All specific result types should extend from this class.
		This is an internal component result, and not usually shown in the UI itself.
		In order to present this to the UI, all components should have a type here,
		that will match up with a UI protocol componentResultType in the UI data folder that will visualize
		the components result
	*/
	public abstract class ComponentResult {

		/// <summary>
		/// Only subclasses create results, and each one supplies its componentType so the UI can
		/// pick a visualizer for it.
		/// </summary>
		protected ComponentResult ()	{

		}

		public abstract ComponentType componentType { get; }
	}
}
