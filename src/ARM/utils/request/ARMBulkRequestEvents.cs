/*
 * Adds nothing to the request events it inherits; instances behave identically.
 */
using UnityEngine;

namespace ARM.utils.request
{
	public class ARMBulkRequestEvents 
		:ARMRequestEvents
	{
	
	}
}
