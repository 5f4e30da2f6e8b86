/*
 * Data record for a tag with text, an image URL and nested tag ids; ToString prints the id and
 * name.
 */
using System.Collections.Generic;
namespace RalveZa
{
	public class TagVO
	{
		public string id;

		public string name;

		public string description;

		public string image_url;

		public List<string> tag_ids;

		public override string ToString()
		{
			return $"[TagVO] {id} : {name}";
		}
	}
}
