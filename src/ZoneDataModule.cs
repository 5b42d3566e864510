/*
 * Tracks per-zone progress: when a zone was entered and completed, stored as OLE Automation dates,
 * which friends helped unlock it, and random animal icons that fill helper slots once the wait has
 * passed. ZoneDataModule keeps one ZoneData per zone id, creates entries on demand in getZoneData
 * and saves through PlayerData.saveZoneDataModule after most changes. toHashTable and
 * fromHashTable convert the state to nested Hashtables holding ids and times as strings. The
 * CurrentZone getter brings the stored zone up to the player's top unlocked level, completing
 * earlier zones as it goes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class ZoneDataModule	
{
	public class ZoneData
	{
		protected int m_zoneId;
		/// <summary>
		/// Days in OADate form; 0 means unset, and any positive value counts as set.
		/// </summary>
		protected double m_enterZoneTime;
		/// <summary>
		/// OADate of completion; isCompleted tests only that it is positive.
		/// </summary>
		protected double m_completeZoneTime;
		/// <summary>
		/// Distinct friend ids; addContributeFriend and mergeAnother skip duplicates.
		/// </summary>
		protected List<string> m_allContributeFriend = new List<string>();
		/// <summary>
		/// Animal icon indices for helper slots that friends do not fill; fillContributeAnimals
		/// draws them from 0 to 5.
		/// </summary>
		protected List<int> m_allContributeAnimal = new List<int>();

		public ZoneData()
		{}

		/// <summary>
		/// Returns the live list, so changes made by callers change this zone's data.
		/// </summary>
		public List<string> allContributeFriend
		{
			get
			{
				return m_allContributeFriend;
			}
		}

		public List<int> allContributeAnimal
		{
			get
			{
				return m_allContributeAnimal;
			}
		}

		/// <summary>
		/// Hours since entry measured against local time, or 0 when the entry time is unset.
		/// </summary>
		public double hoursAfterEnterZone
		{
			get
			{
				if (m_enterZoneTime <= 0)
					return 0;
				
				DateTime enterZoneTime = DateTime.FromOADate(m_enterZoneTime);
				return (DateTime.Now - enterZoneTime).TotalHours;
			}
		}

		public double hoursAfterCompleteZone
		{
			get
			{
				if (m_completeZoneTime <= 0)
					return 0;
				
				DateTime completeZoneTime = DateTime.FromOADate(m_completeZoneTime);
				return (DateTime.Now - completeZoneTime).TotalHours;
			}
		}

		public void	setZoneId(int id)
		{
			m_zoneId = id;
		}

		public int getZoneId()
		{
			return m_zoneId;
		}

		public void setEnterZoneTime(double time)
		{
			m_enterZoneTime = time;
		}

		public void setCompleteZoneTime(double time)
		{
			m_completeZoneTime = time;
		}

		public double getEnterZoneTime()
		{
			return m_enterZoneTime;
		}

		public double getCompleteZoneTime()
		{
			return m_completeZoneTime;
		}

		public bool isCompleted()
		{
			return m_completeZoneTime > 0;
		}

		/// <returns>The lockhours.</returns>
		public double getLeftlockHours()
		{
			// Returns 24 if either template is missing, the next zone is not opened, or this zone
			// is incomplete; otherwise the smaller remaining wait. Example: 3 days with 50 hours
			// since entry leaves 22, and 1 day with 10 hours since completion leaves 14, so 14.
			// Goes negative once a wait has passed.
			ZoneTemplate zone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
					p=>p.id == m_zoneId
				);

			ZoneTemplate nextZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
				p=>p.id == m_zoneId + 1
			);

			if (zone == null || nextZone == null || !nextZone.opened || !isCompleted())
				return 24;

			// An unset enter time counts as entered now, as in hoursAfterEnterZone.
			DateTime enterZoneTime = m_enterZoneTime > 0 ? DateTime.FromOADate(m_enterZoneTime) : DateTime.Now;
			DateTime completeZoneTime = DateTime.FromOADate(m_completeZoneTime);

			TimeSpan sinceEnter = DateTime.Now - enterZoneTime;
			TimeSpan sinceComplete = DateTime.Now - completeZoneTime;

			double leftHours1 = zone.unlockDaysAfterEnterZone * 24 - sinceEnter.TotalHours;
			double leftHours2 = zone.unlockDaysAfterCompleteZone * 24 - sinceComplete.TotalHours;

			return Math.Min(leftHours1, leftHours2);
		}

		/// <summary>
		/// Returns 0 for an incomplete zone or a missing template; otherwise hours left on the
		/// entry-based wait, negative once it is over.
		/// </summary>
		public double getLeftlockHoursForEnterZone()
		{
			ZoneTemplate zone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
				p=>p.id == m_zoneId
			);

			if (!isCompleted() || zone == null)
				return 0;

			DateTime enterZoneTime = m_enterZoneTime > 0 ? DateTime.FromOADate(m_enterZoneTime) : DateTime.Now;
			TimeSpan sinceEnter = DateTime.Now - enterZoneTime;
			double leftHours1 = zone.unlockDaysAfterEnterZone * 24 - sinceEnter.TotalHours;
			return leftHours1;
		}

		/// <summary>
		/// Like getLeftlockHoursForEnterZone, but counts from completion with
		/// unlockDaysAfterCompleteZone.
		/// </summary>
		public double getLeftlockHoursForCompleteZone()
		{
			ZoneTemplate zone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
				p=>p.id == m_zoneId
			);

			if (!isCompleted() || zone == null)
				return 0;

			DateTime completeZoneTime = DateTime.FromOADate(m_completeZoneTime);
			TimeSpan sinceComplete = DateTime.Now - completeZoneTime;
			double leftHours2 = zone.unlockDaysAfterCompleteZone * 24 - sinceComplete.TotalHours;
			return leftHours2;
		}

		public void addContributeFriend(string friendId)
		{
			if (!m_allContributeFriend.Contains(friendId))
				m_allContributeFriend.Add(friendId);
		}

		public void addContributeAnimal(int animalIconIndex)
		{
			m_allContributeAnimal.Add(animalIconIndex);
		}

		/// <summary>
		/// Helper slots past the friend count need one animal each; icons are drawn without repeats
		/// within this call. Example: 4 needed, 1 friend, no animals gives slots 0 to 2, so three
		/// distinct icons are added and true is returned. The zone template must exist.
		/// </summary>
		public bool fillContributeAnimals()
		{
			bool ret = false;
			ZoneTemplate zone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
				p=>p.id == m_zoneId
				);

			List<int> randomFriendIndex = new List<int>() { 0, 1, 2, 3, 4, 5 };
			for (int i = 0; i < zone.unlockNeedFriendCount; ++i)
			{
				if (i >= allContributeFriend.Count)
				{
					int animalSlot = i - allContributeFriend.Count;
					// Tops the list up to index animalSlot, so existing animals are kept and used
					// first.
					while (animalSlot >= allContributeAnimal.Count)
					{
						ret = true;
						int index = UnityEngine.Random.Range(0, randomFriendIndex.Count);
						allContributeAnimal.Add(randomFriendIndex[index]);
						randomFriendIndex.RemoveAt(index);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Ids and times are written as strings; fromHashTable parses them back with int.Parse and
		/// double.Parse. Times are written culture-invariantly; a decimal comma from an older save
		/// reads as the point.
		/// </summary>
		public Hashtable toHashTable()
		{
			Hashtable hashData = new Hashtable();

			ArrayList arrFriend = new ArrayList();
			for (int i = 0; i < m_allContributeFriend.Count; ++i)
			{
				Hashtable friend = new Hashtable();
				friend["id"] = m_allContributeFriend[i];
				arrFriend.Add(friend);
			}

			ArrayList arrAnimal = new ArrayList();
			for (int i = 0; i < m_allContributeAnimal.Count; ++i)
			{
				Hashtable animal = new Hashtable();
				animal["iconIndex"] = m_allContributeAnimal[i];
				arrAnimal.Add(animal);
			}

			hashData["zoneId"] = m_zoneId.ToString();
			hashData["allContributeFriend"] = arrFriend;
			hashData["allContributeAnimal"] = arrAnimal;
			hashData["enterZoneTime"] = m_enterZoneTime.ToString(CultureInfo.InvariantCulture);
			hashData["completeZoneTime"] = m_completeZoneTime.ToString(CultureInfo.InvariantCulture);
			return hashData;
		}

		/// <summary>
		/// A missing key keeps the current id or time, but both lists are always cleared and
		/// rebuilt. Array entries that are not tables or lack their key are skipped; unparsable
		/// text makes Parse throw.
		/// </summary>
		public void fromHashTable(Hashtable hashTable)
		{       
			if (hashTable.ContainsKey("zoneId"))
				m_zoneId = int.Parse(hashTable["zoneId"].ToString());

			if (hashTable.ContainsKey("enterZoneTime"))
				m_enterZoneTime = double.Parse(hashTable["enterZoneTime"].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);

			if (hashTable.ContainsKey("completeZoneTime"))
				m_completeZoneTime = double.Parse(hashTable["completeZoneTime"].ToString().Replace(',', '.'), CultureInfo.InvariantCulture);

			m_allContributeFriend.Clear();
			if (hashTable.ContainsKey("allContributeFriend"))
			{
				ArrayList arrFriend = hashTable["allContributeFriend"] as ArrayList;
				if (arrFriend != null)
				{
					for (int i = 0; i < arrFriend.Count; ++i)
					{
						Hashtable friend = arrFriend[i] as Hashtable;
						if (friend != null && friend.ContainsKey("id"))
						{
							string id = friend["id"].ToString();
							m_allContributeFriend.Add(id);
						}
					}
				}
			}

			m_allContributeAnimal.Clear();
			if (hashTable.ContainsKey("allContributeAnimal"))
			{
				ArrayList arrAnimal = hashTable["allContributeAnimal"] as ArrayList;
				if (arrAnimal != null)
				{
					for (int i = 0; i < arrAnimal.Count; ++i)
					{
						Hashtable animal = arrAnimal[i] as Hashtable;
						if (animal != null && animal.ContainsKey("iconIndex"))
						{
							int icon = int.Parse(animal["iconIndex"].ToString());
							m_allContributeAnimal.Add(icon);
						}
					}
				}
			}
		}

		/// <summary>
		/// Data for another zone is ignored. For each time the earlier nonzero value wins: an unset
		/// local time takes the other's, and a set one is replaced only by a smaller nonzero one,
		/// since &amp;&amp; binds tighter than ||. Friends are joined; animals are not merged.
		/// </summary>
		public void mergeAnother(ZoneData zoneData)
		{
			if (m_zoneId != zoneData.getZoneId())
				return;

			if (m_enterZoneTime == 0 || m_enterZoneTime > zoneData.getEnterZoneTime() && zoneData.getEnterZoneTime() != 0)
				m_enterZoneTime = zoneData.getEnterZoneTime();

			if (m_completeZoneTime == 0 || m_completeZoneTime > zoneData.getCompleteZoneTime() && zoneData.getCompleteZoneTime() != 0)
				m_completeZoneTime = zoneData.getCompleteZoneTime();

			foreach (string friendId in zoneData.allContributeFriend)
			{
				if (!m_allContributeFriend.Contains(friendId))
					m_allContributeFriend.Add(friendId);
			}
		}
	}

	protected int m_currentZone = -1;	/*!< 当前地图号*/
	public List<ZoneData> m_allZoneData = new List<ZoneData>(); /*!< 所有地图数据*/
	/// <summary>
	/// A null table leaves no zones and current zone -1.
	/// </summary>
	public ZoneDataModule(Hashtable hashTable)
	{
		fromHashTable(hashTable);
	}

	/// <summary>
	/// Also makes the zone current, which stamps a new entry time when the zone changes.
	/// </summary>
	public void addContributeFriend(int zone, string friendId)
	{
		setCurrentZone(zone);

		ZoneData zoneData = getZoneData(zone);
		zoneData.addContributeFriend(friendId);
		saveZoneUnlockData();
	}

	/// <summary>
	/// Always returns a ZoneData, adding one for an unknown id without saving it. Once a completed
	/// zone's wait is over, missing animal slots are filled and saved. Example: a 2-day completion
	/// wait with 49 hours passed triggers the fill.
	/// </summary>
	public ZoneData getZoneData( int zoneId )
	{
		ZoneData zoneData = null;

		// 找地图数据
		zoneData = m_allZoneData.Find(p=>p.getZoneId()==zoneId); 

		if(zoneData == null)
		{
			// 没找到就创建一个
			zoneData = new ZoneData();
			zoneData.setZoneId(zoneId);
			m_allZoneData.Add(zoneData);
		}

		bool save = false;

		ZoneTemplate zoneTemplate = LocalDataManager.getSingleton().AllZoneTemplate.Find(p=>p.id==zoneId);

		if (zoneTemplate != null)
		{
			bool isCompleted = zoneData.isCompleted();

			if (isCompleted)
			{
				if (zoneData.hoursAfterEnterZone >= zoneTemplate.unlockDaysAfterEnterZone * 24
					|| zoneData.hoursAfterCompleteZone >= zoneTemplate.unlockDaysAfterCompleteZone * 24)
				{
					save = zoneData.fillContributeAnimals();
				}
			}
		}

		if (save)
		{
			saveZoneUnlockData();
		}
		
		return zoneData;
	}

	/// <summary>
	/// The entry time is reset only when the zone changes, but every call saves.
	/// </summary>
	public void setCurrentZone(int zone)
	{
		if(m_currentZone != zone) 
		{
			m_currentZone = zone;

			ZoneData zoneData = getZoneData(zone);
			zoneData.setEnterZoneTime(DateTime.Now.ToOADate());
		}

		saveZoneUnlockData(); 
	}

	/// <summary>
	/// Replaces any earlier completion time with now.
	/// </summary>
	public void setCompleteZone(int zone)
	{
		setCurrentZone(zone);

		ZoneData zoneData = getZoneData(zone);
		zoneData.setCompleteZoneTime(DateTime.Now.ToOADate());

		saveZoneUnlockData();
	}

	/// <summary>
	/// 合并地图解锁数据
	/// </summary>
	/// <param name="hashTable">Hash table.</param>
	public void mergeHashTable(Hashtable hashTable)
	{
		// A further incoming zone replaces all data, an equal one loads the incoming data and
		// merges the old local entry into it, and a lower one is ignored. The table needs a
		// "currentZone" key.
		int zone = int.Parse(hashTable["currentZone"].ToString());
		if (zone > m_currentZone)
		{
			fromHashTable(hashTable);
		}
		else if (zone == m_currentZone)
		{
			// Taken before fromHashTable clears the list, so the local entry is still held here.
			ZoneData zoneData = getZoneData(zone);
			fromHashTable(hashTable);

			// Looks up the newly loaded entry, creating one if the incoming data has none for this
			// zone.
			ZoneData serverZoneData = getZoneData(zone);
		
			serverZoneData.mergeAnother(zoneData);
		}
	}

	public void clearData()
	{
		m_currentZone = -1;
		m_allZoneData.Clear();
	}

	public void	fromHashTable(Hashtable hashTable)
	{        
		// Clearing runs first, so a null or partial table still drops every existing zone.
		clearData();

		if (hashTable == null)
			return;

		if (hashTable.ContainsKey("currentZone"))
			m_currentZone = int.Parse(hashTable["currentZone"].ToString()); 

		if (hashTable.ContainsKey("allZoneData"))
		{
			ArrayList arrayList = hashTable["allZoneData"] as ArrayList;     
			
			for (int i = 0; i < arrayList.Count; ++i)
			{
				ZoneData zoneData = new ZoneData();
				zoneData.fromHashTable( arrayList[i] as Hashtable );
				m_allZoneData.Add(zoneData);
			}
		}
	}

	public Hashtable toHashTable()
	{
		Hashtable ret = new Hashtable();
		
		// Stored as a string and read back with int.Parse.
		ret["currentZone"] = m_currentZone.ToString();

		ArrayList arrZone = new ArrayList();
		foreach (var zone in m_allZoneData)
		{
			arrZone.Add(zone.toHashTable());
		}
		ret["allZoneData"] = arrZone;
		
		return ret;
	}

	public void saveZoneUnlockData()
	{
		PlayerData.saveZoneDataModule();
	}

	public int getCurrentZoneWithOutCheck()
	{
		return m_currentZone;
	}

	public int CurrentZone
	{
		get
		{
			// Only a stored zone behind the top unlocked level's zone triggers the update below;
			// otherwise the stored value is returned as is.
			int userMaxLevel = PlayerData.TopUnlockLevel;
			int maxZone = MapUtil.getZoneIdByLevel(userMaxLevel);
			if (m_currentZone < maxZone)
			{
				// An unstarred top level counts as not yet cleared. Example: top level 41 with 0
				// stars uses 40; a map covering 31 to 40 in zone 2 makes zone 2 current, and it is
				// completed if 40 is its last level.
				int currentPlayerLevel = PlayerData.TopUnlockLevel;
				// 最后一关没通过
				if(PlayerData.getLevelStarNum(currentPlayerLevel) <= 0)
				{
					currentPlayerLevel --;
				}

				List<MapTemplate> allMapTemplates = LocalDataManager.getSingleton().AllMapTemplate;
				MapTemplate map = allMapTemplates.Find(
					p=>p.levelRange.Length >= 2 && p.levelRange[0] <= currentPlayerLevel && p.levelRange[1] >= currentPlayerLevel
				);

				if (map != null) 
				{
					int zoneid = map.zone;
					setCurrentZone(zoneid);

					if (currentPlayerLevel >= MapUtil.getMaxLevelInZone(zoneid) && !getZoneData(zoneid).isCompleted()) 
					{
						setCompleteZone(zoneid);
					}
				}

				if (m_currentZone == -1) 
				{
					setCurrentZone(1);
				}

				// Every earlier zone not yet completed is stamped complete now and gets animals
				// for its empty helper slots.
				for (int previousZoneId = 1; previousZoneId < m_currentZone;++previousZoneId)
				{
					ZoneData previousZoneData = getZoneData(previousZoneId);
					if (!previousZoneData.isCompleted())
					{
						ZoneTemplate previousZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(
							p=>p.id == previousZoneId
						);
						previousZoneData.setCompleteZoneTime(DateTime.Now.ToOADate());
						previousZoneData.fillContributeAnimals();
					}
				}
				saveZoneUnlockData();
			}
			
			return m_currentZone; 
		} 
		// Goes through setCurrentZone, so every assignment saves.
		set 
		{ 
			setCurrentZone(value);
		}
	}
}
