// Stand-in for the gyroscope helper (DeviceRotation): the device's rotation in Unity's frame, from Input.gyro.attitude.
using UnityEngine;

public static class DeviceRotation
{
	/// <summary>
	/// The gyroscope attitude (right-handed, device frame) turned into Unity's left-handed frame and rotated so that a
	/// device lying flat, screen up, gives a camera looking down. Turns the gyroscope on if it is off.
	/// </summary>
	public static Quaternion Get()
	{
		if (!Input.gyro.enabled) Input.gyro.enabled = true;
		Quaternion attitude = Input.gyro.attitude;
		return Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
	}
}
