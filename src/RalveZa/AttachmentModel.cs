using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// An attachment built from its catalogue entry: one component for each listed component id
	/// that the factory knows.
	/// </summary>
	public class AttachmentModel
	{
		public AttachmentModel(AttachmentVO vo, IComponentFactory componentFactory)
		{
			components = new List<ComponentModel>();
			foreach (string componentId in vo.component_list)
			{
				ComponentModel component = componentFactory.CreateComponent(componentId);
				if (component != null)
				{
					components.Add(component);
				}
			}
		}

		public List<ComponentModel> components { get; private set; }
	}
}
