using System;

namespace MagicTV.globals
{
	/// <summary>
	/// Hub of the AR events: image targets found and lost, and AR turned on or off. Turning AR on
	/// or off is a request (RaiseWantToTurnOn/Off) that AppRoot answers by starting or stopping the
	/// tracker and then calling RaiseChangeARToggle, which tells the AR-toggle listeners.
	/// </summary>
	public class AREvents
	{
		public delegate void OnStringEvent(string value);

		private static AREvents _instance;

		public event OnStringEvent onTrackIn;
		public event OnStringEvent onTrackOut;
		public event Action onWantToTurnOn;
		public event Action onWantToTurnOff;
		protected Action<bool> onChangeARToggle;

		public static AREvents GetInstance()
		{
			if(_instance == null)
				_instance = new AREvents();
			return _instance;
		}

		/// <summary>
		/// Drops the hub and its listeners; the next GetInstance makes a new one.
		/// </summary>
		public static void ClearInstance()
		{
			_instance = null;
		}

		public void RaiseTrackIn(string trackName)
		{
			if(onTrackIn != null)
				onTrackIn(trackName);
		}

		public void RaiseTrackOut(string trackName)
		{
			if(onTrackOut != null)
				onTrackOut(trackName);
		}

		public void AddChangeARToggleHandler(Action<bool> handler)
		{
			onChangeARToggle += handler;
		}

		public void RemoveChangeARToggleHandler(Action<bool> handler)
		{
			onChangeARToggle -= handler;
		}

		public void RaiseChangeARToggle(bool isOn)
		{
			if(onChangeARToggle != null)
				onChangeARToggle(isOn);
		}

		public void RaiseWantToTurnOn()
		{
			if(onWantToTurnOn != null)
				onWantToTurnOn();
		}

		public void RaiseWantToTurnOff()
		{
			if(onWantToTurnOff != null)
				onWantToTurnOff();
		}
	}
}
