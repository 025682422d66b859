// Stand-in for the Unity engine (UnityEngine.Gyroscope): the device gyroscope; the example and the tests set its readings.
namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>Device attitude in the sensor's right-handed frame (see DeviceRotation).</summary>
		public Quaternion attitude { get; set; } = Quaternion.identity;
		public Vector3 gravity { get; set; }
		public Vector3 rotationRate { get; set; }
	}
}
