/*
 * Rebuilds the whole local notification schedule each time checkAndAddNotifications runs. It first
 * clears all pending notifications and then adds entries through the NotificationService
 * singleton. The entries cover a full-lives reminder, fixed milestones counted from the install
 * day, "returning player" reminders counted from today, and a zone-unlock reminder. Milestone
 * times are collected in a list so that a returning-player reminder falling on the same calendar
 * day as a milestone is skipped. A static flag, set through setPushFullLivesNotification, turns
 * the lives reminder on or off for later runs.
 */
using System;
using System.Collections.Generic;

public class FSNotificationFacade
{
	protected static bool m_pushFullLivesNotification = true;
	public static void setPushFullLivesNotification(bool value)
	{
		m_pushFullLivesNotification = value;
	}

	/// <summary>
	/// The first getSingleton call creates the service and runs its init, and the second call
	/// clears whatever was scheduled before.
	/// </summary>
	public static void init()
	{
		NotificationService.getSingleton();
		NotificationService.getSingleton().clearAllNotification();
	}
	
    public static void checkAndAddNotifications()
    {
		// Clearing first means repeated calls replace the schedule rather than stacking
		// duplicates.
		NotificationService.getSingleton().clearAllNotification();

        DateTime now = DateTime.Now;
        DateTime installDateTime = WELVINOConfig.getInstallTime();
		// Both dates are cut to midnight, so the span counts whole calendar days. For example, an
		// install at 23:00 yesterday and now at 01:00 give TotalDays 1, not 2 hours.
		DateTime installDateTimeWithoutHour = new DateTime(installDateTime.Year, installDateTime.Month, installDateTime.Day, 0, 0, 0);
		DateTime nowWithoutHour = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
		TimeSpan installDateToNowTimespan = nowWithoutHour - installDateTimeWithoutHour;

		List<DateTime> sevenDaysOldUsersNotifyTimeTable = new List<DateTime> ();

        // Lives
		if (m_pushFullLivesNotification)
		{
			// The reminder is only scheduled when at least three lives are missing. It is also
			// dropped entirely, not moved, if the refill time falls outside the hours 9 to 20.
			if (LivesDataUtil.MAX_LIVES - LivesDataUtil.getLives() >= 3)
	        {
	            string[] msgs = { "Push_Full_Lives_1", "Push_Full_Lives_2" };
	            int idx = UnityEngine.Random.Range(0, msgs.Length);
				
				DateTime gtFullTime = now.AddSeconds(LivesDataUtil.getTimeToBeFull());
	            if (gtFullTime.Hour >= 9 && gtFullTime.Hour < 21)
	            {
	                NotificationService.getSingleton().addNotification(Localization.Get("Push_Full_Lives_title"), Localization.Get(msgs[idx]), true, true, true, gtFullTime);
	            }
	        }
		}
		

        // New users
        if (installDateToNowTimespan.TotalDays < 1)
        {
            // Milestones sit at 18:30 on the install day plus 1, 7, 14 or 30 days. Each one is
            // added only while fewer whole days than that have passed, and each is recorded in the
            // list for the clash check below.
            DateTime day1_N1_dt = new DateTime(installDateTime.Year, installDateTime.Month, installDateTime.Day, 18, 30, 0);
            day1_N1_dt = day1_N1_dt.AddDays(1);

            NotificationService.getSingleton().addNotification(Localization.Get("Push_New_Users_title"), Localization.Get("Push_New_Users_1"), true, true, true, day1_N1_dt);
			sevenDaysOldUsersNotifyTimeTable.Add (day1_N1_dt);
        }

        if (installDateToNowTimespan.TotalDays < 7)
        {
            DateTime day7_N1_dt = new DateTime(installDateTime.Year, installDateTime.Month, installDateTime.Day, 18, 30, 0);
            day7_N1_dt = day7_N1_dt.AddDays(7);

            NotificationService.getSingleton().addNotification(Localization.Get("Push_New_Users_title"), Localization.Get("Push_New_Users_1"), true, true, true, day7_N1_dt);
			sevenDaysOldUsersNotifyTimeTable.Add (day7_N1_dt);
        }

        if (installDateToNowTimespan.TotalDays < 14)
        {
            DateTime day14_N2_dt = new DateTime(installDateTime.Year, installDateTime.Month, installDateTime.Day, 18, 30, 0);
            day14_N2_dt = day14_N2_dt.AddDays(14);

            NotificationService.getSingleton().addNotification(Localization.Get("Push_New_Users_title"), Localization.Get("Push_New_Users_2"), true, true, true, day14_N2_dt);
			sevenDaysOldUsersNotifyTimeTable.Add (day14_N2_dt);
        }

        if (installDateToNowTimespan.TotalDays < 30)
        {
            DateTime day30_N3_dt = new DateTime(installDateTime.Year, installDateTime.Month, installDateTime.Day, 18, 30, 0);
            day30_N3_dt = day30_N3_dt.AddDays(30);

            NotificationService.getSingleton().addNotification(Localization.Get("Push_New_Users_title"), Localization.Get("Push_New_Users_3"), true, true, true, day30_N3_dt);
			sevenDaysOldUsersNotifyTimeTable.Add (day30_N3_dt);
        }

        // 7 days old users
        DateTime in3Days_dt = new DateTime(now.Year, now.Month, now.Day, 18, 30, 0);
        in3Days_dt = in3Days_dt.AddDays(3);
		// Only year, month and day are compared, so any milestone on that calendar day counts as a
		// clash regardless of its time.
		int foundCount = sevenDaysOldUsersNotifyTimeTable.FindAll (p => {return p.Year == in3Days_dt.Year && p.Month == in3Days_dt.Month && p.Day == in3Days_dt.Day;}).Count;
		if (foundCount <= 0) 
		{
			NotificationService.getSingleton ().addNotification (Localization.Get ("Push_OLD_Users_title"), Localization.Get ("Push_OLD_Users_1"), true, true, true, in3Days_dt);
		}
		else
		{
			UnityEngine.Debug.Log ("Skip 3");
		}

        DateTime in5Days_dt = new DateTime(now.Year, now.Month, now.Day, 18, 30, 0);
        in5Days_dt = in5Days_dt.AddDays(5);
		foundCount = sevenDaysOldUsersNotifyTimeTable.FindAll (p => {return p.Year == in5Days_dt.Year && p.Month == in5Days_dt.Month && p.Day == in5Days_dt.Day;}).Count;
		if (foundCount <= 0) 
		{
			NotificationService.getSingleton ().addNotification (Localization.Get ("Push_OLD_Users_title"), Localization.Get ("Push_OLD_Users_2"), true, true, true, in5Days_dt);
		}
		else
		{
			UnityEngine.Debug.Log ("Skip 5");
		}

        DateTime in10Days_dt = new DateTime(now.Year, now.Month, now.Day, 18, 30, 0);
        in10Days_dt = in10Days_dt.AddDays(10);
		foundCount = sevenDaysOldUsersNotifyTimeTable.FindAll (p => {return p.Year == in10Days_dt.Year && p.Month == in10Days_dt.Month && p.Day == in10Days_dt.Day;}).Count;
		if (foundCount <= 0) 
		{
			NotificationService.getSingleton ().addNotification (Localization.Get ("Push_OLD_Users_title"), Localization.Get ("Push_OLD_Users_3"), true, true, true, in10Days_dt);
		}
		else
		{
			UnityEngine.Debug.Log ("Skip 10");
		}

        // Zone
        var ZoneDataModule = PlayerData.TheZoneDataModule;
        var zoneData = ZoneDataModule.getZoneData(ZoneDataModule.CurrentZone);
        // A completed zone with a positive remaining lock time gets a reminder at now plus those
        // hours. For example, 1.5 hours left schedules it 90 minutes from now.
        if (zoneData.isCompleted())
        {
            double leftHours = zoneData.getLeftlockHours();

            if (leftHours > 0)
            {
                DateTime zoneUnlockTime = DateTime.Now.AddHours(leftHours);
                NotificationService.getSingleton().addNotification(Localization.Get("ZoneUnlocked_title"), Localization.Get("ZoneUnlocked_content"), true, true, true, zoneUnlockTime);
            }
        }
    }

    public static void clearAllNotification()
    {
        NotificationService.getSingleton().clearAllNotification();
    }

    
}
