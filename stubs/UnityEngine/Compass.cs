// Stand-in for the Unity engine (UnityEngine.Compass): the device compass; the example and the tests set its readings.
namespace UnityEngine
{
	public class Compass
	{
		public bool enabled { get; set; }
		/// <summary>Heading in degrees relative to the magnetic north.</summary>
		public float magneticHeading { get; set; }
		/// <summary>Raw magnetometer reading in microteslas.</summary>
		public Vector3 rawVector { get; set; }
		/// <summary>Time of the last reading, in seconds.</summary>
		public double timestamp { get; set; }
	}
}
