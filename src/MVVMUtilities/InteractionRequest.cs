/*
 * Lets a view model ask its view to act: Raise bundles the context with a callback that runs the
 * caller's action on that context, and raises Raised only when someone has subscribed.
 */
using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	/// <summary>
	/// ViewModelによるInteractionRequest経由でViewへのテレグラムをコントロールする
	/// </summary>
	public class InteractionRequest<T> : IInteractionRequest where T: INotification
	{
		public event EventHandler<InteractionRequestedEventArgs> Raised;

		public void Raise(T context)
		{
			// An empty action stands in for the callback, so handlers can always invoke Callback.
			Raise(context, c => { });
		}

		public void Raise(T context, Action<T> callback)
		{
			if(Raised != null)
				Raised(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
		}
	}
}
