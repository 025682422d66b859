using System;

namespace MagicTV.abstracts.screens
{
	/// <summary>
	/// The menu screen; it reports the user's requests to reset the app, clear the cache or take a
	/// print screen.
	/// </summary>
	public abstract class MenuScreenAbstract : GeneralScreenAbstract
	{
		public event Action onResetCalled;
		public event Action onClearCacheCalled;
		public event Action onPrintScreenCalled;

		protected void RaiseResetCalled()
		{
			if(onResetCalled != null)
				onResetCalled();
		}

		protected void RaiseClearCacheCalled()
		{
			if(onClearCacheCalled != null)
				onClearCacheCalled();
		}
	}
}
