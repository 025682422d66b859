using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads metadata strings of the form "a|b|c". Numbers use the invariant culture (dot as decimal
/// separator); the number lists stop at the first part that is not a number, so every value keeps
/// its position.
/// </summary>
public static class PipeToList
{
	public static List<string> Parse(string metadata)
	{
		List<string> result = new List<string>();
		if (string.IsNullOrEmpty(metadata)) {
			return result;
		}
		foreach (string part in metadata.Split('|')) {
			result.Add(part.Trim());
		}
		return result;
	}

	public static List<float> ParseReturningFloats(string metadata)
	{
		List<float> result = new List<float>();
		foreach (string part in Parse(metadata)) {
			float value;
			if (!float.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				break;
			}
			result.Add(value);
		}
		return result;
	}

	public static List<int> ParseReturningInts(string metadata)
	{
		List<int> result = new List<int>();
		foreach (string part in Parse(metadata)) {
			int value;
			if (!int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				break;
			}
			result.Add(value);
		}
		return result;
	}
}
