public interface INotification
{
	void init();

	/// <summary>
	/// Delay is a long, in whatever unit the implementation uses.
	/// </summary>
	void addNotification(string title, string contentText, bool sound, bool vibrate, bool light, long delay);

	void clearAllNotification();
}
