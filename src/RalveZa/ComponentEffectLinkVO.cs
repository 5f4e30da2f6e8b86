/*
 * Holds plain data linking a component to an effect: the effect type, the effect id and a target.
 */
namespace RalveZa
{
	public class ComponentEffectLinkVO
	{
		public string effectType;
		public string effectId;
		public string target;

		public ComponentEffectLinkVO()
		{
		}
	}
}
