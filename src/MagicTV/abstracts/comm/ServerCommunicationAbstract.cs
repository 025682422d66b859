/*
 * Subclasses implement RequestUpdate and sendToken and report outcomes only through the protected
 * Raise methods. When no handler has been added, each Raise does nothing.
 */
using System;
using UnityEngine;
using ARM.abstracts.components;
using MagicTV.vo;

namespace MagicTV.abstracts.comm
{
	/// <summary>
	/// Base of the content server client: update request (revision reply or error) and token
	/// request events. A handler added twice is kept once, so a repeated update does not run it twice.
	/// </summary>
	public abstract class ServerCommunicationAbstract : GeneralComponentsAbstract
	{
		public delegate void OnUpdateRequestCompleteEventHandler(RevisionInfoVO revisionInfo);

		protected OnUpdateRequestCompleteEventHandler onUpdateRequestComplete;
		protected Action<string> onUpdateRequestError;
		private Action<bool> _onTokenRequestComplete;
		public event Action<bool> onTokenRequestComplete
		{
			// Removing a delegate that is not in the list leaves the list unchanged, so the first
			// add still subscribes and later adds of the same handler do not stack.
			add { _onTokenRequestComplete -= value; _onTokenRequestComplete += value; }
			remove { _onTokenRequestComplete -= value; }
		}

		public abstract void RequestUpdate();

		public abstract WWW sendToken(string token);

		public void AddUpdateRequestCompleteEventHandler(OnUpdateRequestCompleteEventHandler handler)
		{
			onUpdateRequestComplete -= handler;
			onUpdateRequestComplete += handler;
		}

		public void RemoveUpdateRequestCompleteEventHandler(OnUpdateRequestCompleteEventHandler handler)
		{
			onUpdateRequestComplete -= handler;
		}

		public void AddUpdateRequestErrorEventHandler(Action<string> handler)
		{
			onUpdateRequestError -= handler;
			onUpdateRequestError += handler;
		}

		public void RemoveUpdateRequestErrorEventHandler(Action<string> handler)
		{
			onUpdateRequestError -= handler;
		}

		/// <summary>
		/// Handlers run synchronously on the caller's thread in the order they were added; if one
		/// throws, the handlers after it are not called.
		/// </summary>
		protected void RaiseUpdateRequestComplete(RevisionInfoVO revisionInfo)
		{
			if(onUpdateRequestComplete != null)
				onUpdateRequestComplete(revisionInfo);
		}

		protected void RaiseUpdateRequestError(string message)
		{
			if(onUpdateRequestError != null)
				onUpdateRequestError(message);
		}

		protected void RaiseUpdateTokenComplete(bool success)
		{
			if(_onTokenRequestComplete != null)
				_onTokenRequestComplete(success);
		}
	}
}
