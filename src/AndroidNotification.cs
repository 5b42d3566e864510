/*
 * Bridges the notification interface to Android classes through Unity's Java interop. init must
 * run first: it caches the current Unity activity, starts a notification service with it and calls
 * a startUp method with a list of topics. addNotification and clearAllNotification both build an
 * Intent with a fixed action string and broadcast it from that cached activity. So any call before
 * init fails on a null m_activity.
 */
using UnityEngine;

public class AndroidNotification : INotification
{	
	protected AndroidJavaObject m_activity;
	
	public readonly string ActivityClass = "com.ixnelix.fruitscoot.MainActivity";
	public readonly string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
	public readonly string NotificationServiceClass = "com.appsupport.notification.NotificationService";
	public readonly string GCMFacadeClass = "com.appsupport.gcm.GCMFacade";
	
	public readonly string ItentClass = "android.content.Intent";
	
	public readonly string ADD_NOTIFICATION_TASK_ACTION = "NOTIFICATION_TASK_ACTION";
	public readonly string CLEAR_ALL_NOTIFICATION_TASK_ACTION = "CLEAR_ALL_NOTIFICATION_TASK_ACTION";
	
	public readonly string GCMAppID = "YOUR_GCM_SENDER_ID";	
	public readonly string GCMReportTokenUrl = string.Empty;
	
	/// <summary>
	/// Builds one "/topics/&lt;language&gt;" string per entry of Localization.knownLanguages,
	/// keeping their order, so two languages give two topics.
	/// </summary>
	public void init()
	{		
		string[] languages = Localization.knownLanguages;
		string[] topics = new string[languages.Length];
		for(int i=0; i<topics.Length; ++i)
		{
			topics[i] = string.Format("/topics/{0}", languages[i]);
		}
		
		
		AndroidJavaClass unityClass = new AndroidJavaClass(UnityPlayerClass);			
		// The activity is read once here and reused by every later broadcast, so init must come
		// before addNotification or clearAllNotification.
		m_activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass notifcationService = new AndroidJavaClass(NotificationServiceClass);
		notifcationService.CallStatic("startServiceByContext", m_activity);
		
		AndroidJavaClass GCMFacade = new AndroidJavaClass(GCMFacadeClass);
		// Arguments go in this order: activity, the literal "uuid", the sender id field, the
		// current language, the report URL, the topic array and the activity class name.
		GCMFacade.CallStatic("startUp", m_activity, "uuid", GCMAppID, Localization.language, GCMReportTokenUrl, topics, ActivityClass);		
	}
	
	public void addNotification(string title, string contentText, bool sound, bool vibrate, bool light, long delay)
	{		
		// Each putExtra picks the Java overload matching the boxed type, so sound, vibrate and
		// light travel as booleans and delay as a long holding the milliseconds computed by
		// NotificationService.
		AndroidJavaObject intent = new AndroidJavaObject(ItentClass, new object[0]);
		intent.Call<AndroidJavaObject>("setAction", ADD_NOTIFICATION_TASK_ACTION);
		intent.Call<AndroidJavaObject>("putExtra", "title", title);
		intent.Call<AndroidJavaObject>("putExtra", "contentText", contentText);
		intent.Call<AndroidJavaObject>("putExtra", "sound", sound);
		intent.Call<AndroidJavaObject>("putExtra", "vibrate", vibrate);	
		intent.Call<AndroidJavaObject>("putExtra", "light", light);
		intent.Call<AndroidJavaObject>("putExtra", "delay", delay);
		intent.Call<AndroidJavaObject>("putExtra", "class", ActivityClass);
		
		m_activity.Call("sendBroadcast", intent);
	}
	
	public void clearAllNotification()
	{
		// The action string alone tells the receiver to clear, so no extras are attached.
		AndroidJavaObject intent = new AndroidJavaObject(ItentClass, new object[0]);
		intent.Call<AndroidJavaObject>("setAction", CLEAR_ALL_NOTIFICATION_TASK_ACTION);
		m_activity.Call("sendBroadcast", intent);
	}
}
