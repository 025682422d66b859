/*
 * Turns a transform filter on when the gyroscope-inclination event fires, and moves a target
 * object to a position received as a configuration string. Start registers both handlers with the
 * event dispatcher and adds Reset to its reset list. Reset turns the filter off and returns the
 * object to the origin.
 */
using UnityEngine;
using MelneRa.SimpleEvents;
using ARM.transform.filters.abstracts;

namespace MelneRa.SimpleEvents
{
	public class BussolaCameraBehavior : ConfigurableListenerEventAbstract
	{
		// ##########--------->>>>>>>>>>>  SINGLETON GARANTE DA INSTANCIA +++++=========>>>>>>>>>>>>
		private static BussolaCameraBehavior _instance;
		/// <summary>
		/// GetInstance returns the instance whose constructor ran last.
		/// </summary>
		public BussolaCameraBehavior(){_instance = this;}
		public static BussolaCameraBehavior GetInstance()
		{
			return _instance;
		} // ##########<<------------- 
		
		public GameObject objectToMove;
		
		public bool DebugIsOn;
		public bool screenButtonToDebug;
		/// <summary>
		/// TurnOn and TurnOff use this without a null check, and Reset calls TurnOff, so it has to
		/// be assigned.
		/// </summary>
		public TransformPositionAngleFilterAbstract filterToOn;
		
		void Start () 
		{
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.GIROSCOPE_INCLINATION, TurnOn) ;			
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.GIROSCOPE_INCLINATION_CONFIGURABLE, configByString) ;			
			MelneRaEventDispatcher.GetInstance().AddToResetList(Reset);		
		}
		
		public override void configByString(string config)
		{
			Debug.LogWarning("BussolaCameraBehavior : onReciveConfigPosition = "+config);
			if(objectToMove!=null)
			{
				// A string that does not parse to a vector leaves the position unchanged.
				var vec = PipeToVector3.Parse(config);
				if(vec!=null)
				{
					objectToMove.transform.position = vec.Value;
				}
			}
		}
		
		public void TurnOn()
		{
			Debug.LogError("Bussola Ligando!");
			// byPass and _active are always set as a pair with opposite values.
			filterToOn.byPass = false;
			filterToOn._active = true;
			DebugIsOn = true;
			
		}
		
		public void TurnOff()
		{
			filterToOn.byPass = true;
			filterToOn._active = false;
			DebugIsOn = false;
			
			
		}
		
		public override void Reset ()
		{
			TurnOff();
			if(objectToMove!=null)
			{
				objectToMove.transform.position = Vector3.zero;
			}
		}
	}
}
