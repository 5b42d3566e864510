public interface INotification
{
	void init();

	/// <summary>
	/// Parameter name is spelled as it stands; delay is a long, in whatever unit the implementation
	/// uses.
	/// </summary>
	void addNotification(string tittle, string contentText, bool sound, bool vibrate, bool light, long delay);

	void clearAllNotification();
}
