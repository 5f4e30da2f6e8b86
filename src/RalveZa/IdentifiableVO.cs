/*
 * Data object whose virtual id reads and writes the public _id field.
 */
using Newtonsoft.Json;

namespace RalveZa
{
	public class IdentifiableVO : IIdentifiable
	{
		public string _id;

		public virtual string id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
	}
}
