// Stand-in for the Unity engine (UnityEngine.WWWForm): a form WWW posts. The app only hands a form on
// (ARMSingleRequest.SetPostData) and adds no fields to it, so this one holds none and is posted empty.
namespace UnityEngine
{
	public class WWWForm { }
}
