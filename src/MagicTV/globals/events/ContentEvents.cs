using System;

namespace MagicTV.globals.events
{
	/// <summary>
	/// Content hub: a request to update the content (the menu's Update) and the end of an update.
	/// </summary>
	public class ContentEvents
	{
		private static ContentEvents _instance;

		public event Action onUpdate;
		public event Action onUpdateComplete;

		public static ContentEvents GetInstance()
		{
			if(_instance == null)
				_instance = new ContentEvents();
			return _instance;
		}

		public static void ClearInstance()
		{
			_instance = null;
		}

		public void RaiseUpdate()
		{
			if(onUpdate != null)
				onUpdate();
		}

		public void RaiseUpdateComplete()
		{
			if(onUpdateComplete != null)
				onUpdateComplete();
		}
	}
}
