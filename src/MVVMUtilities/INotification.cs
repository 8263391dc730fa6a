/*
 * Declares a settable string Title and an untyped object Content.
 */
namespace MultiProjectionAutoAlignment.MVVMUtilities
{
	/// <summary>
	/// InteractionRequest経由でViewに送られるテレグラムデータのインターフェース
	/// </summary>
	public interface INotification
	{
		string Title { get; set; }

		object Content { get; set; }
	}
}
