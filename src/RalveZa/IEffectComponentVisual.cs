using System.Collections;

namespace RalveZa
{
	/// <summary>
	/// The visual of a component whose effect lasts on its unit (an aura, a damage modifier): it
	/// follows the component's state on every sync and in the preview.
	/// </summary>
	public interface IEffectComponentVisual
	{
		ComponentType GetComponentType();

		void OnPreViewMode(bool isGhostUnit);

		IEnumerator OnSync(ComponentResult componentResult);
	}
}
