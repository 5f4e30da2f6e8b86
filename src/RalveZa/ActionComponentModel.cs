namespace RalveZa {

	/**
		An action component is a component that can do something actionable. Doesn't really grade or describe the unit. Counter attack is simply an action.
	*/
	public class ActionComponentModel : ComponentModel {
		/// <summary>
		/// Parameterless constructor, used when a model is built without a VO.
		/// </summary>
		public ActionComponentModel () {}

		public ActionComponentModel(ActionComponentVO vo) : base(vo) {}

	}
}
