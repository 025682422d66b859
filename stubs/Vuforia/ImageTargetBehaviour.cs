// Stand-in for Vuforia (Vuforia.ImageTargetBehaviour): the scene object of one image target of a loaded data set.
using UnityEngine;

namespace Vuforia
{
	public class ImageTargetBehaviour : MonoBehaviour { }
}
