/*
 * Carries a notification and a parameterless callback from InteractionRequest.Raise to Raised
 * handlers; both are fixed in the constructor.
 */
using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	public class InteractionRequestedEventArgs : EventArgs
	{
		public InteractionRequestedEventArgs(INotification context, Action callback)
		{
			this.Context = context;
			this.Callback = callback;
		}

		public INotification Context { get; private set; }

		public Action Callback { get; private set; }
	}
}
