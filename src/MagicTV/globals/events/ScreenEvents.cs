/*
 * Serves as one shared hub through which screens signal each other. GetInstance creates it on
 * first use, and ClearInstance drops it, so the next GetInstance makes a fresh hub with no
 * handlers. Each Raise method calls its handlers only when some are added. The caption is stored,
 * so showCurrentCaption can send it again to handlers added later.
 */
using System;

namespace MagicTV.globals.events
{
	/// <summary>
	/// Screen hub: close button, PIN, pages, print screen, back and the caption of the current
	/// presentation.
	/// </summary>
	public class ScreenEvents
	{
		private static ScreenEvents _instance;

		public event Action onRaiseShowCloseButton;
		public event Action onRaiseHideCloseButton;
		public event Action onPrintScreenCalled;
		public event Action onPrintScreenCompleted;
		public event Action onGoBackCalled;
		/// <summary>
		/// Gets the caption to show ("" when none).
		/// </summary>
		public event Action<string> onCaptionChange;

		/// <summary>
		/// Unlike the public events, these two can only be added to, through the Add methods; there
		/// is no way to remove a handler.
		/// </summary>
		protected Action<string> onSetPIN;
		protected Action onShowPageCalled;

		private string _caption = string.Empty;

		public static ScreenEvents GetInstance()
		{
			if(_instance == null)
				_instance = new ScreenEvents();
			return _instance;
		}

		public static void ClearInstance()
		{
			_instance = null;
		}

		public void AddSetPINEventHandler(Action<string> handler)
		{
			onSetPIN += handler;
		}

		public void RaiseSetPIN(string pin)
		{
			if(onSetPIN != null)
				onSetPIN(pin);
		}

		public void AddShowPageCalledEventHandler(Action handler)
		{
			onShowPageCalled += handler;
		}

		public void RaiseShowPageCalled()
		{
			if(onShowPageCalled != null)
				onShowPageCalled();
		}

		public void RaiseShowCloseButton()
		{
			if(onRaiseShowCloseButton != null)
				onRaiseShowCloseButton();
		}

		public void RaiseHideCloseButton()
		{
			if(onRaiseHideCloseButton != null)
				onRaiseHideCloseButton();
		}

		public void RaisePrintScreenCalled()
		{
			if(onPrintScreenCalled != null)
				onPrintScreenCalled();
		}

		public void RaisePrintScreenCompleted()
		{
			if(onPrintScreenCompleted != null)
				onPrintScreenCompleted();
		}

		public void RaiseGoBackCalled()
		{
			if(onGoBackCalled != null)
				onGoBackCalled();
		}

		public void SetCaption(string caption)
		{
			// null becomes empty, so onCaptionChange handlers never receive null: SetCaption(null)
			// sends "".
			_caption = caption == null ? string.Empty : caption;
			showCurrentCaption();
		}

		public void ResetCaption()
		{
			SetCaption(string.Empty);
		}

		public void showCurrentCaption()
		{
			if(onCaptionChange != null)
				onCaptionChange(_caption);
		}
	}
}
