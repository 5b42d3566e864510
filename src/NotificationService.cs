using System;

/// <summary>
/// Lazily creates one shared instance that wraps an AndroidNotification and forwards calls to it.
/// The public addNotification turns an absolute DateTime into a millisecond delay and adjusts the
/// flags before forwarding.
/// </summary>
public class NotificationService
{
	protected static NotificationService ms_singleton;

	private INotification m_notification;

	public NotificationService()
	{
		this.m_notification = new AndroidNotification();
	}
	
	public static NotificationService getSingleton()
	{
		// The first call also runs init, which runs the Android init, so callers never get an
		// uninitialised instance.
		if (ms_singleton == null)
		{					
			ms_singleton = new NotificationService();				
			ms_singleton.init();				
		}			
		
		return ms_singleton;
	}
	
	protected void init()
	{
		if (this.m_notification != null)
		{
			this.m_notification.init();
		}
	}	
	
	public void restart()
	{
		if (this.m_notification != null)
		{
			this.m_notification.init();
		}
	}
	
	public void addNotification(string title, string contentText, bool sound, bool vibrate, bool light, DateTime dateTime)
	{
        // Vibration is forced off for every notification, whatever the caller passed.
        vibrate = false;
		DateTime now = DateTime.Now;

		// Ticks are 100 ns, so dividing by TicksPerMillisecond gives milliseconds. For example, 90
		// minutes ahead gives 5,400,000. A time already past gives a negative delay.
		long delay = dateTime.Ticks - now.Ticks;
		delay /= TimeSpan.TicksPerMillisecond;

        // Sound is muted for times from 22:00 through 07:59, judged by the target time's hour and
        // not the current one.
        if (dateTime.Hour >= 22 || dateTime.Hour < 8)
        {
            sound = false;
        }
		this.addNotification(title, contentText, sound, vibrate, light, delay);
	}
	
	protected void addNotification(string title, string contentText, bool sound, bool vibrate, bool light, long delay)
	{
		if (this.m_notification != null)
		{
			this.m_notification.addNotification(title, contentText, sound, vibrate, light, delay);
		}
	}
	
	public void clearAllNotification()
	{
		if (this.m_notification != null)
		{
			this.m_notification.clearAllNotification();
		}
	}
}
