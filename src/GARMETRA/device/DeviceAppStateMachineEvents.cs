using UnityEngine;
using System;

namespace GARMETRA.device{
	public class DeviceAppStateMachineEvents : MonoBehaviour {

		public delegate void OnPauseEventHandler();
		public delegate void OnAwakeEventHandler();

		private const string SELF_GAMEOBJECT_NAME = "_DeviceAppStateMachineEventsGO";
		private static GameObject _selfGameObject;
		protected static DeviceAppStateMachineEvents _selfInstance;
	
		protected OnPauseEventHandler onPause;
		protected OnPauseEventHandler onResume;
		protected OnAwakeEventHandler onAwake;
	
		protected static GameObject SelfGameObject{
			get{
				if(_selfGameObject == null){
					_selfGameObject = GameObject.Find(DeviceAppStateMachineEvents.SELF_GAMEOBJECT_NAME);
					if(_selfGameObject != null) GameObject.DestroyImmediate(_selfGameObject);
					_selfGameObject = new GameObject(DeviceAppStateMachineEvents.SELF_GAMEOBJECT_NAME);
					_selfGameObject.transform.parent = null;
					IntanceDeviceAppStateMachineEvents = _selfGameObject.AddComponent<DeviceAppStateMachineEvents>();
				} return _selfGameObject;
			}
			
		}
		
		protected static DeviceAppStateMachineEvents IntanceDeviceAppStateMachineEvents{
			get{
				if(_selfInstance == null){
					_selfInstance = SelfGameObject.GetComponent<DeviceAppStateMachineEvents>();
				} return _selfInstance;
			}	
			set{
				_selfInstance = value;
			}
			
		}

		public static void AddPauseEventHandler(DeviceAppStateMachineEvents.OnPauseEventHandler eventHandler) {
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onPause += eventHandler;
		}
		
		public static void RemovePauseEventHandler(DeviceAppStateMachineEvents.OnPauseEventHandler eventHandler) {
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onPause -= eventHandler;
		}
		
		protected void RaisePause() {
			if (onPause!=null) onPause();
		}

		public static void AddResumeEventHandler(DeviceAppStateMachineEvents.OnPauseEventHandler eventHandler) {
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onResume += eventHandler;
		}
		
		public static void RemoveResumeEventHandler(DeviceAppStateMachineEvents.OnPauseEventHandler eventHandler) {
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onResume -= eventHandler;
		}
		
		protected void RaiseResume() {
			if (onResume!=null) onResume();
		}
		
		public static void AddAwakeEventHandler(DeviceAppStateMachineEvents.OnAwakeEventHandler eventHandler){
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onAwake += eventHandler;
		}
		
		public void RemoveAwakeEventHandler(DeviceAppStateMachineEvents.OnAwakeEventHandler eventHandler){
			DeviceAppStateMachineEvents.IntanceDeviceAppStateMachineEvents.onAwake -= eventHandler;
		}
		
		protected void RaiseAwake(){
			if (onAwake!=null) onAwake();
		}
		
		
		private bool _currentFocus;
		private System.DateTime _pauseTime;
		protected int _IOSPauseToleranceInMilliseconds = 2000000;

		public static int IOSPauseToleranceInMilliseconds{
			get{return IntanceDeviceAppStateMachineEvents._IOSPauseToleranceInMilliseconds;}
			set{IntanceDeviceAppStateMachineEvents._IOSPauseToleranceInMilliseconds = value;}
		}
		private void startBackGroundTimerCount(){
			_pauseTime = System.DateTime.Now;
		}
		private void checkIOSWasOnBackground(){
			DateTime currentTime = System.DateTime.Now;
			if ((currentTime - _pauseTime).TotalMilliseconds >= _IOSPauseToleranceInMilliseconds)
			{
				// The other of the unpause and focus callbacks then finds no time away.
				_pauseTime = currentTime;
				RaiseAwake();
			}
		}
		// Use this for initialization
		void Start () {
		
		} 
		
		// Update is called once per frame
		void Update () {
		
		}

		
		
		#if UNITY_IOS
		void OnApplicationPause(bool pauseStatus){
			if(pauseStatus){
				RaisePause();
				startBackGroundTimerCount();
			}else{
				RaiseResume();
				checkIOSWasOnBackground();
			}
		}
		void OnApplicationFocus(bool focusStatus){
			if (focusStatus && !_currentFocus)
			{
				checkIOSWasOnBackground();
			}
			_currentFocus = focusStatus;
		}
		#else
		void OnApplicationPause(bool pauseStatus){
			if(pauseStatus){
				RaisePause();
			}else{
				RaiseResume();
			}
		}
		void OnApplicationFocus(bool focusStatus){
			if (focusStatus && !_currentFocus)
			{
				RaiseAwake();
			}
			_currentFocus = focusStatus;
		}
		#endif
	}
}
