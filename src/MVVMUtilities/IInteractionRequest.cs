/*
 * Declares a single Raised event, typed with InteractionRequestedEventArgs, for listeners.
 */
using System;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	/// <summary>
	/// InteractionRequestTriggerが購読するイベントを持つインターフェース
	/// </summary>
	public interface IInteractionRequest
	{
		event EventHandler<InteractionRequestedEventArgs> Raised;
	}
}
