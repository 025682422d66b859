/*
 * Samples Input.acceleration about every 100 ms into a PoolVector3 history and compares the newest
 * reading with the pool's getMedian result, axis by axis. A difference above an axis's movement
 * tolerance counts as movement; while moving, a difference above shakeTolerance counts as a shake.
 * The base class's init and end events fire on each change of these states, and on every tick
 * while moving, _onMove receives the difference vector. Tolerances can be set from a string
 * through PipeToList or from a float list, and Reset restores the values captured in Start. An
 * optional OnGUI panel shows the state and tunes two of the tolerances.
 */
using UnityEngine;
using System.Collections.Generic;
using ARM.utils;
using ARM.device.abstracts;
#pragma warning disable 0067

namespace ARM.device{
	public class AccelerometerEventDispacher  : DeviceAccelerometerEventDispetcherAbstract, ConfigurableListenerEventInterface, OnOffListenerEventInterface
	{

		
		public bool onGUIDebug;
		
		protected float _time;
		protected PoolVector3 _poolVector3;
		protected bool _isShaking;
		protected bool _isMoving;
		
		public float xDiff;
		public float yDiff;
		public float zDiff;
		/// <summary>
		/// Thresholds are absolute per-axis differences from the median, in the units of
		/// Input.acceleration.
		/// </summary>
		public float shakeTolerance = 0.1462f;
		public float movementToleranceX = 0.0662f;
		public float movementToleranceY = 0.0662f;
		public float movementToleranceZ = 0.0662f;
		
		
		/// <summary>
		/// Read only in Start to size the pool; a later change through configByFloatList does not
		/// resize it.
		/// </summary>
		public uint _historyRange = 30;
		
		/// <summary>
		/// Sampling interval in milliseconds.
		/// </summary>
		protected float _clockTimer = 100;
		
		
		public bool _active = true;
		
		/// <summary>
		/// A snapshot in the index order that configByFloatList expects, taken in Start so that
		/// Reset can restore it.
		/// </summary>
		protected List<float> _inicialConfig = new List<float>();


		void Start()
		{
			_poolVector3 = new PoolVector3( _historyRange );
			
			
			_inicialConfig.Add(shakeTolerance);
			_inicialConfig.Add(movementToleranceX);
			_inicialConfig.Add(movementToleranceY);
			_inicialConfig.Add(movementToleranceZ);
			_inicialConfig.Add(toleranceChangePercent);
			_inicialConfig.Add(_historyRange);
			// A 0 in the last slot turns onGUIDebug off on Reset.
			_inicialConfig.Add(0);


		}



		void LateUpdate()
		{
			// While inactive, no samples are taken and the shaking and moving states stay as they
			// were, with no end events raised.
			if( !_active )
				return;
			
			_time += Time.deltaTime;
			
			
			// _time is in seconds, hence the factor of 1000. It is set back to 0 rather than
			// reduced by the interval, so time beyond 100 ms is dropped.
			if( _time*1000 >= _clockTimer )
			{
				
				
				// se passou mais do que 100 milesegundos, roda o codigo de verificacao
				_time = 0;
				onTime();
			}
			
		}
		
		
		
		private void onTime()
		{
		
			// coloca item pra ser avaliado
			_poolVector3.addItem( Input.acceleration );
					
			bool stoped = true;
			bool movementStoped = true;
			
			// pega media
			Vector3 average  = _poolVector3.getMedian();
			
			// calcula
			// how much accelerometer differs of last value
			xDiff = Mathf.Abs(Input.acceleration.x-average.x);
			yDiff = Mathf.Abs(Input.acceleration.y-average.y);
			zDiff = Mathf.Abs(Input.acceleration.z-average.z);
			// testa se moveu em x, y, ou z
			if( xDiff > movementToleranceX ){
				// moveu em x
				movementStoped = false;
			}
			
			if( yDiff > movementToleranceY ){
				// moveu em y
				movementStoped = false;
			}
			if( zDiff > movementToleranceZ ){
				// moveu em z
				movementStoped = false;
			}
			
			// A shake needs movement first. With the default tolerances, xDiff 0.1 is above
			// 0.0662, so the device is moving, but below 0.1462, so it is not shaking.
			if( !movementStoped ){
				// se percebeu que mexeu em um dos eixos, ví, se o choque for maior que o "peso do desaceleramento" ne
				if( xDiff >  shakeTolerance || yDiff > shakeTolerance || zDiff > shakeTolerance )
					stoped = false;
			}
			
			
			// Events fire only when a state changes, not on every tick.
			if( !stoped && !_isShaking )
			{

				_onShakeInit();
				_isShaking = true;
			}
			else if( stoped && _isShaking  )
			{
				_onShakeEnd();
				_isShaking = false;
			}
			
			if( !movementStoped && !_isMoving )
			{
				_onMoveInit();
				_isMoving = true;
			}			
			else if( movementStoped && _isMoving )
			{
				_onMoveEnd();
				_isMoving = false;
			}	
			
			// Runs on every tick while moving, including the tick on which movement starts.
			if( _isMoving ){
				
				Vector3 factor = new Vector3( Input.acceleration.x-average.x, Input.acceleration.y-average.y, Input.acceleration.z-average.z );
				
				_onMove( factor );
			}

			
		}
		
		public float inicialX = 20;
		public float inicialY = 20;
		public float larguraBotao = 350;
		public float alturaBotao = 85;
		
		void OnGUI()
		{
			if( !onGUIDebug )
				return;
			
			if( this._poolVector3 == null )
				return;
			
			Vector3 _lastMovement = this._poolVector3.getMedian();
			
			GUI.Label( new Rect(inicialX,inicialY+alturaBotao*2+40,Screen.width,Screen.height/3), (((this._isShaking)?"!!! IS SHAKING !!!! ":string.Empty) +"\n"+ ((this._isMoving)?"~~ IS MOVING ~~~ ":string.Empty) +"\n : getMedian : \nx:"+_lastMovement.x+"\ny:"+_lastMovement.y+"\nz:"+_lastMovement.z ) );
			
			
			// RepeatButton returns true on every OnGUI call while it is held, so the tolerance
			// changes by 0.0001 per call.
			if( GUI.RepeatButton ( new Rect(inicialX,inicialY, larguraBotao, alturaBotao), "+shake") )
				this.shakeTolerance += .0001f;
			
			GUI.Label( new Rect(larguraBotao+inicialX+20,inicialY, larguraBotao, alturaBotao),  ((this._isShaking)? 1:0) +" "+ this.shakeTolerance );
			if( GUI.RepeatButton ( new Rect(larguraBotao+inicialX+20,inicialY, larguraBotao, alturaBotao), "-shake") )
				this.shakeTolerance -= .0001f;
			
			
			if( GUI.RepeatButton ( new Rect(inicialX,inicialY+alturaBotao+20, larguraBotao, alturaBotao), "+mov X") )
				this.movementToleranceX += .0001f;
			
			GUI.Label( new Rect(larguraBotao+inicialX+20,inicialY+alturaBotao+20, larguraBotao, alturaBotao),  " "+ this.movementToleranceX );
			if( GUI.RepeatButton ( new Rect(larguraBotao+inicialX+20,inicialY+alturaBotao+20, larguraBotao, alturaBotao), "-mov X") )
				this.movementToleranceX -= .0001f;
			
			
		}

		#region implemented interface

		public string getUniqueName ()
		{
			return this.name;
		}

		public void turnOn ()
		{
			_active = true;
		}

		public void turnOff ()
		{
			_active = false;
		}

		public void ResetOnOff ()
		{
			_active = true;
		}
		#endregion

		public bool isActive()
		{
			return _active;
		}

		public GameObject getGameObjectReference ()
		{
			return this.gameObject;
		}

		public void configByString(string metadata){
			configByFloatList(PipeToList.ParseReturningFloats(metadata));
		}

		public void configByFloatList(List<float> config){
			// An empty list changes nothing; a shorter list updates only its leading entries, in
			// the order shake, X, Y, Z, change percent, history, GUI debug.
			if( config.Count<1 )
				return;
			
			if (config.Count > 0) {
				shakeTolerance = config[0];
			}
			if (config.Count > 1) {
				movementToleranceX = config[1];
			}
			if (config.Count > 2) {
				movementToleranceY = config[2];
			}
			if (config.Count > 3) {
				movementToleranceZ = config[3];
			}
			if (config.Count > 4) {
				toleranceChangePercent = config[4];
			}
			if (config.Count > 5) {
				// The cast truncates, and the pool size is not affected after Start.
				_historyRange = (uint)config[5];
			}
			if (config.Count > 6) {
				// Any value above 0.1 turns the debug panel on.
				onGUIDebug = (config[6]>.1f)?true:false;
			}

		}

		/// <summary>
		/// Before Start runs, the snapshot is empty, so Reset changes nothing.
		/// </summary>
		public void Reset(){
			this.configByFloatList( this._inicialConfig );
		}
	}
}
