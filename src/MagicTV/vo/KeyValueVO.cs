/*
 * Holds a plain key and value pair of strings, both null until set.
 */
namespace MagicTV.vo
{
	public class KeyValueVO
	{
		public string key;
		public string value;
	}
}
