/*
 * Holds one metadata entry: an id, a key and a value, all strings.
 */
namespace MagicTV.vo
{
	public class MetadataVO
	{
		public string id;
		public string key;
		public string value;
	}
}
