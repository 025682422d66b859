/*
 * Overrides the pose of a tracking container from pipe-separated vectors, and restores the pose
 * captured at Start on reset. configByString stores up to three vectors in fields and applies all
 * three to the transform on every call. Reset copies the captured values back into both the fields
 * and the transform.
 */
using UnityEngine;
using MelneRa.SimpleEvents;

namespace MelneRa.SimpleEvents
{		
	public class TrackingTransformConfig : ConfigurableListenerEventAbstract 
	{	
		// ##########--------->>>>>>>>>>>  SINGLETON GARANTE DA INSTANCIA +++++=========>>>>>>>>>>>>
		private static TrackingTransformConfig _instance;
		public TrackingTransformConfig(){_instance = this;}
		public static TrackingTransformConfig GetInstance()
		{
			return _instance;
		} // ##########<<-------------
		
		
		protected Vector3 _initialPosition;
		protected Vector3 _initialRotation;
		protected Vector3 _initialScale;
		
		/// <summary>
		/// These hold zero until Reset first copies the captured pose into them, so a config before
		/// any Reset applies zero for any vector it leaves out.
		/// </summary>
		protected Vector3 _position;
		protected Vector3 _rotation;
		protected Vector3 _scale;
		
		public GameObject trackingContainer;
		
		
		void Start ()   
		{
				// Without a container nothing is captured, and configByString and Reset also
				// return early.
				if(trackingContainer == null)
				{
					return;
				}
				
				// Position is read in world space, while rotation and scale are read as local
				// values.
				_initialPosition = cloneVector3(trackingContainer.transform.position);
				_initialRotation = cloneVector3(trackingContainer.transform.localRotation.eulerAngles);
				_initialScale = cloneVector3(trackingContainer.transform.localScale);
		}
		
		public override void configByString(string config) 
		{
			if(trackingContainer == null)
			{
				Debug.LogError("TRACKING : Container de tracking veio nulo na config");
				return;
			}
			
			
			if (config != string.Empty && config != null) 
			{					
				// Vectors are taken in the order position, rotation, scale, so a config with one
				// vector changes only the stored position.
				Vector3[] parse = PipeToArrayOfVector3.Parse(config);

				if (parse.Length > 0) 
				{
					_position= parse[0];
				}
				

				if (parse.Length > 1) 
				{
					_rotation = parse[1];
				}				
				
				if (parse.Length > 2) 
				{
					_scale = parse[2];
				}	
				
				
			}
			
			// What a config leaves out keeps the value since the last Reset, at first the initial one.
			trackingContainer.transform.position = _position;
			// Sets world rotation here, whereas Reset sets local rotation; the stored Euler angles
			// are in degrees, as Quaternion.Euler expects.
			trackingContainer.transform.rotation = Quaternion.Euler(cloneVector3(_rotation));						
			trackingContainer.transform.localScale = _scale;
				
		}	
		
		protected Vector3 cloneVector3(Vector3 vec)
		{
				return new Vector3(vec.x,vec.y,vec.z);
		}
		
		
		
		public override void Reset()
		{
			if(trackingContainer == null)
			{
				return;
			}
			
			_position = cloneVector3(_initialPosition);
			_rotation = cloneVector3(_initialRotation);
			_scale = cloneVector3(_initialScale);
			
			trackingContainer.transform.position = cloneVector3(_initialPosition);
			trackingContainer.transform.localRotation =  Quaternion.Euler(cloneVector3(_initialRotation));
			trackingContainer.transform.localScale = cloneVector3(_initialScale);
		}
	
	}
}
