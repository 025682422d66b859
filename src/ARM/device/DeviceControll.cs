/*
 * Static device helper; vibrate triggers a handset vibration through Handheld.Vibrate.
 */
using UnityEngine;

namespace ARM.device{
	public class DeviceControll {

	
		public DeviceControll()
		{
		}
		
		public static void lightToggle(bool b)
		{
		}
		public static void vibrate()
		{
			Handheld.Vibrate();
		}
	}
}
