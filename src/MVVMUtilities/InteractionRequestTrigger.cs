/*
 * Event trigger whose actions fire each time the source raises its Raised event.
 */
using System.Windows.Interactivity;

namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	public class InteractionRequestTrigger : EventTrigger
	{
		protected override string GetEventName()
		{
			return "Raised";
		}
	}
}
