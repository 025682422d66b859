/*
 * Pushes six zoom parameters to a CameraZoomFilter from a pipe-separated string of floats, and
 * restores the filter's values captured at Start on reset. The public fields hold the last
 * accepted values. They are written to the filter on every configByString call, even when the
 * string is rejected.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ARM.transform.filters;
using MagicTV.globals;
using MagicTV.globals.events;

namespace MelneRa.SimpleEvents
{
	public class ZoomConfig : ConfigurableListenerEventAbstract
	{

		private static ZoomConfig _instance;
		public ZoomConfig(){_instance = this;}
		public static ZoomConfig GetInstance()
		{
			return _instance;
		} // ##########<<------------- 
		
		public bool DebugMode;
		public CameraZoomFilter cameraZoomFilter;
		/// <summary>
		/// These inspector defaults reach the filter only through configByString, so an empty or
		/// rejected first config applies them.
		/// </summary>
		public float scaleDeltaMinimum = 35;
		public float scaleDeltaMaximum = 100;
		public float deltaZoomRatio =1000;
		public float zoomMax = .8f;
		public float percentZoom;
		public float zoomMin;
		
		protected float _initialPercentZoom;
				
		protected float _initialScaleDeltaMinimum;
		protected float _initialScaleDeltaMaximum;
		
		protected float _initialDeltaZoomRatio;
		protected float _initialZoomMax;
		protected float _initialZoomMin;
		
		/// <summary>
		/// Captures the filter's values rather than the fields above, so Reset returns the filter
		/// to its scene state.
		/// </summary>
		void Start ()
		{
				if(cameraZoomFilter == null)
				{
					return;
				}
				
				if(cameraZoomFilter == null)
				{
					return;
				}
				
				_initialPercentZoom = cameraZoomFilter.percentZoom;
				
				_initialScaleDeltaMinimum = cameraZoomFilter.ScaleDeltaMinimum;
				_initialScaleDeltaMaximum = cameraZoomFilter.ScaleDeltaMaximum;
				
				_initialDeltaZoomRatio = cameraZoomFilter.deltaZoomRatio;
				_initialZoomMax = cameraZoomFilter.zoomMax;
				
				
				_initialZoomMin = cameraZoomFilter.zoomMin;
				
				
				
				
				
		}
		
		public override void configByString(string config)
		{

			if(cameraZoomFilter == null)
			{
				return;
			}
			
			if (config != string.Empty && config != null) 
			{					
				List<float> parse = PipeToList.ParseReturningFloats(config);

				// Exactly six values are needed, in the order percentZoom, scale-delta minimum,
				// scale-delta maximum, delta ratio, zoom max, zoom min. Five or seven values
				// change no field.
				if (parse.Count() == 6) 
				{
					percentZoom = parse[0];

					scaleDeltaMinimum = parse[1];					
					scaleDeltaMaximum = parse[2];										
					
					deltaZoomRatio = parse[3];										
					zoomMax = parse[4];					
					
					zoomMin = parse[5];
				}

			}			
			
			// Runs for any config, so an empty string re-applies the current fields to the filter.
			cameraZoomFilter.percentZoom = percentZoom;
			
			cameraZoomFilter.ScaleDeltaMinimum = scaleDeltaMinimum;
			cameraZoomFilter.ScaleDeltaMaximum = scaleDeltaMaximum;
			
			cameraZoomFilter.deltaZoomRatio = deltaZoomRatio;
			cameraZoomFilter.zoomMax = zoomMax;
			
			cameraZoomFilter.zoomMin = zoomMin;

		}    
		
		/// <summary>
		/// Leaves the public fields unchanged, so a later config without six values writes them
		/// back over the restored filter.
		/// </summary>
		public override void Reset ()
		{
			if(cameraZoomFilter == null)
			{
				return;
			}
			
			cameraZoomFilter.percentZoom = _initialPercentZoom;
			
			cameraZoomFilter.ScaleDeltaMinimum = _initialScaleDeltaMinimum;
			cameraZoomFilter.ScaleDeltaMaximum = _initialScaleDeltaMaximum;
			
			cameraZoomFilter.deltaZoomRatio = _initialDeltaZoomRatio;
			cameraZoomFilter.zoomMax = _initialZoomMax;
			
			
			cameraZoomFilter.zoomMin = _initialZoomMin;
			
		}
	
	}
}
