// Stand-in for Vuforia (Vuforia.VuforiaUnity): only the storage types of DataSet.Load.
namespace Vuforia
{
	public static class VuforiaUnity
	{
		public enum StorageType
		{
			STORAGE_ABSOLUTE
		}
	}
}
