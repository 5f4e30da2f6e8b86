/*
 * Kinds of busy state: none, callback-driven, or generic.
 */
namespace RalveZa
{
		public enum EnumBusyType {
				None,
				Callback,
				Generic,
		}
}
