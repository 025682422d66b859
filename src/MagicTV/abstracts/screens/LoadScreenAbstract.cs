using System;

namespace MagicTV.abstracts.screens
{
	/// <summary>
	/// A screen that shows loading progress; the user may cancel the load or confirm a download.
	/// </summary>
	public abstract class LoadScreenAbstract : GeneralScreenAbstract
	{
		public event Action onLoadCanceled;
		public event Action onLoadConfirmed;

		public abstract void setMessage(string message);

		public abstract void setPercentLoaded(float total);

		public abstract void HideNow();

		protected void RaiseLoadCanceled()
		{
			if(onLoadCanceled != null)
				onLoadCanceled();
		}

		protected void RaiseLoadConfirmed()
		{
			if(onLoadConfirmed != null)
				onLoadConfirmed();
		}
	}
}
