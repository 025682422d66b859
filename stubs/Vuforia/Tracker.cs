// Stand-in for Vuforia (Vuforia.Tracker): a tracker that can be started and stopped.
namespace Vuforia
{
	public abstract class Tracker
	{
		public bool IsActive { get; private set; }

		public bool Start()
		{
			IsActive = true;
			return true;
		}

		public void Stop()
		{
			IsActive = false;
		}
	}
}
