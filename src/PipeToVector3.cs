using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads "x|y|z" into a Vector3; parts after the third are ignored. Gives null unless the first
/// three parts are numbers.
/// </summary>
public static class PipeToVector3
{
	public static Vector3? Parse(string metadata)
	{
		List<float> values = PipeToList.ParseReturningFloats(metadata);
		if (values.Count < 3) {
			return null;
		}
		return new Vector3(values[0], values[1], values[2]);
	}
}
