using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads "x1|y1|z1|x2|y2|z2..." into one Vector3 per consecutive triple of numbers. An incomplete
/// last triple is dropped; an empty or unreadable string gives an empty array.
/// </summary>
public static class PipeToArrayOfVector3
{
	public static Vector3[] Parse(string metadata)
	{
		List<float> values = PipeToList.ParseReturningFloats(metadata);
		Vector3[] result = new Vector3[values.Count / 3];
		for (int i = 0; i < result.Length; i++) {
			result[i] = new Vector3(values[i * 3], values[i * 3 + 1], values[i * 3 + 2]);
		}
		return result;
	}
}
