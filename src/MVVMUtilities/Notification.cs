/*
 * Payload with a settable title and an untyped content object.
 */
namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	/// <summary>
	/// InteractionRequestTrigger経由でViewに送られるテレグラムデータ
	/// </summary>
	public class Notification : INotification
	{
		public string Title { get; set; }

		public object Content { get; set; }
	}
}
