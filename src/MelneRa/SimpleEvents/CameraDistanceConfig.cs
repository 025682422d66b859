/*
 * Sets the main camera's near and far clip planes from a "near|far" string sent by the
 * dispatcher's camera-distance event. Reset restores the far plane read at Start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace MelneRa.SimpleEvents
{
	public class CameraDistanceConfig : ConfigurableListenerEventAbstract
	{

		private static CameraDistanceConfig _instance;
		public CameraDistanceConfig(){_instance = this;}
		public static CameraDistanceConfig GetInstance()
		{
			return _instance;
		} // ##########<<------------- 
		
		public Camera mainCamera;
		public float cameraNear;
		public float cameraFar;
		
				void Start () 
		{
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.CAMERA_DISTANCE_CONFIG, configByString) ;			
			MelneRaEventDispatcher.GetInstance().AddToResetList(Reset);
			
			// Reset uses only the far value recorded here and sets near to 0.01.
			cameraNear = mainCamera.nearClipPlane;
			cameraFar = mainCamera.farClipPlane;			
		}
		
				public override void configByString(string metadado)
		{
			if (metadado != string.Empty && metadado != null) 
			{					
				List<string> parse = PipeToList.Parse(metadado);

				// Fewer than two fields do nothing, and any fields after the second are ignored.
				if (parse.Count() > 1) 
				{
					float near = float.Parse(parse[0], CultureInfo.InvariantCulture);
					float far = float.Parse(parse[1], CultureInfo.InvariantCulture);
					
					// The range is checked before clamping, so an inverted pair such as "0.5|0.2"
					// is rejected outright.
					if (near>=far)
					{
						return;
					}

					
					// far is raised to at least 5e9 and near to at least 0.01, so "0|100" gives
					// near 0.01 and far 5e9.
					if (far<5000000000f)
					{
						far = 5000000000f;
					}
					
					if (near < ( 0.01f ) )
					{
						near = 0.01f;
					}
					
					mainCamera.nearClipPlane = near;
					mainCamera.farClipPlane = far;
					
				}

			}
			
		} 
		
		public override void Reset()
		{
			mainCamera.nearClipPlane = 0.01f;
			mainCamera.farClipPlane =cameraFar;
		}
		
	}
}
