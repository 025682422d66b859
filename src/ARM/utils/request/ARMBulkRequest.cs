/*
 * An empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace ARM.utils.request
{
	public class ARMBulkRequest : MonoBehaviour {
	}
}
