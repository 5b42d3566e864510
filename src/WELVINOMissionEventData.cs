/*
 * Builds mission analytics records for level play, golden challenges, 24-hour challenges and
 * helping a friend. Each public static create method constructs a record, writes the shared user
 * and device fields through initCommonParameters, then calls the matching init method to add
 * mission fields under properties. Lists go under keys named c plus m_collectionIndex, which is
 * post-incremented on each use, so the collections in one record get distinct keys. The static
 * missionUniqueKey is shared by every record and copied into the level, help-friend and
 * transaction records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WELVINOMissionEventData: WELVINOEventData
{
	public WELVINOMissionEventData()
	{
	
	}
	//create from level
	public static string missionUniqueKey = string.Empty;
	
	/// <summary>
	/// Adds properties/step as a string on top of a full level record, so it carries every field
	/// createFromLevel writes.
	/// </summary>
	public static WELVINOMissionEventData createFromLevelStep(int status,IGameMode mode,int step){
		WELVINOMissionEventData eventData = WELVINOMissionEventData.createFromLevel(status,mode);
		eventData.setProperty("properties/step",step.ToString());
		return eventData;
	}
	
	public static WELVINOMissionEventData createFromLevel(int status, IGameMode mode,bool quit = false,bool isAddSpendItems = false){
		WELVINOMissionEventData eventData = new WELVINOMissionEventData();
		// Common fields go first. With isAddSpendItems the root table is then handed to
		// FruitScootBooster.appendInGame before any mission fields are added.
		eventData.initCommonParameters(isAddSpendItems);
		eventData.initFromLevel(status,mode,quit,isAddSpendItems);
		return eventData;
	}
	
	protected void initFromLevel(int status, IGameMode mode,bool quit = false,bool isAddSpendItems = false)
	{
		// During an ongoing challenge the record names the challenge instead of the current level:
		// StartLevel 12 at CurChallengeLevel 3 gives "level12_3" with type golden_challenge.
		// Otherwise level 45 gives "Order #45" with the mode's own name as type.
		if(ChallengeMgr.inst.hasOngoingChallenge())
		{
			Challenge challenge = ChallengeMgr.inst.curChallenge;
			setProperty("properties/mission_id",challenge.StartLevel.ToString());
			setProperty("properties/mission_name","level" + challenge.StartLevel+"_" +challenge.CurChallengeLevel);
			setProperty("properties/mission_type","golden_challenge");
		}else{
			setProperty("properties/mission_id",CurrentStatus.currentLevel.ToString());
			setProperty("properties/mission_name","Order #" + CurrentStatus.currentLevel);	
			setProperty("properties/mission_type",mode.modeName);
		}
		// Status is stored as a number while the ids above are strings. The start time comes from
		// CurrentStatus.messionTs, not from the clock.
		setProperty("properties/mission_status",status);
		setProperty("properties/mission_start_ts",CurrentStatus.messionTs);
		ArrayList objectiveArray = mode.messionObjectives();
		// Objectives get a collection key only when at least one exists. The parameters always
		// take the next index, so starting from index n they land under cn+1, or under cn when
		// objectives are skipped.
		if(objectiveArray != null && objectiveArray.Count > 0)
			setProperty(string.Format("properties/c{0}/mission_objectives",m_collectionIndex++),objectiveArray);
		setProperty(string.Format("properties/c{0}/mission_parameters",m_collectionIndex++),getMissionParameters(mode));
		
		// Statuses 0 and 20 record no play statistics; every other status, negative ones included,
		// adds the move and score fields.
		switch(status){
			case 0:
			case 20:
				break;
			default:
				fillMissioStatistic(mode,quit,this);
				break;
		}
		setProperty("properties/mission_unique_key",WELVINOMissionEventData.missionUniqueKey);
	}
	
	//create from golden challenge
	public static WELVINOMissionEventData createFromGoldenChallenge(int status,Challenge challenge, int stars, bool isAddSpendItems = false){
		WELVINOMissionEventData eventData = new WELVINOMissionEventData();
		eventData.initCommonParameters(isAddSpendItems);
		eventData.initFromGoldenChallenge(status,challenge,stars,isAddSpendItems);
		return eventData;
	}
	
	protected void initFromGoldenChallenge(int status, Challenge challenge, int stars, bool isAddSpendItems = false)	
	{
		setProperty("properties/mission_id",challenge.StartLevel.ToString());
		setProperty("properties/mission_name","level" + challenge.StartLevel);
		setProperty("properties/mission_type","golden_challenge");
		setProperty("properties/mission_status",status);
		// Unlike the level path, the start time here is the moment the record is built.
		setProperty("properties/mission_start_ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now));
		
		// Only statuses 10 and -10 attach a statistics collection, holding one name/value pair
		// named star with the star count as a string.
		if(status == 10 || status == -10){
			ArrayList statisticArray = new ArrayList();
			addHt2Array(statisticArray,"star",stars.ToString());
			setProperty(string.Format("properties/c{0}/mission_statistics",m_collectionIndex++),statisticArray);
		}
	}
	
	//create from 24-hour challenge
	public static WELVINOMissionEventData createFromTimedChallenge(string missionName, int status, int rewardAcorn, bool isAddSpendItems = false)
	{
		WELVINOMissionEventData eventData = new WELVINOMissionEventData();
		eventData.initCommonParameters(isAddSpendItems);
		eventData.initFromTimedChanllenge(missionName,status,rewardAcorn,isAddSpendItems);
		return eventData;
	}
	
	protected void initFromTimedChanllenge(string missionName, int status, int rewardAcorn, bool isAddSpendItems = false)
	{
		setProperty("properties/mission_id",CurrentStatus.currentLevel.ToString());
		setProperty("properties/mission_name",missionName);
		setProperty("properties/mission_type","24_challenge");
		setProperty("properties/mission_status",status);
		setProperty("properties/mission_start_ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now));
		// A fixed 86400 seconds, which is 24 × 60 × 60.
		setProperty("properties/mission_total_sec",86400);
		// Only status 10 lists a received resource: rewardAcorn acorns as a single currency entry
		// under the next collection key.
		if(status == 10){
			ArrayList receivedItems = new ArrayList();
			Hashtable item = new Hashtable();
			item["resource_id"] = "acorns";
			item["resource_name"] = "acorns";
			item["resource_type"] = "currency";
			item["resource_amount"] = rewardAcorn;
			receivedItems.Add(item);
			setProperty(string.Format("properties/c{0}/resources_received",m_collectionIndex++),receivedItems);				
		}
	}
	
	//create from help friend
	public static WELVINOMissionEventData createFromHelpFriend(int status, IGameMode mode, string helpFriendId, bool retry, bool quit = false, bool isAddSpendItems = false){
		WELVINOMissionEventData eventData = new WELVINOMissionEventData();
		eventData.initCommonParameters(isAddSpendItems);
		eventData.initFromHelpFriend(status,mode,helpFriendId,retry,quit,isAddSpendItems);
		return eventData;
	}
	
	protected void initFromHelpFriend(int status, IGameMode mode, string helpFriendId, bool retry, bool quit = false, bool isAddSpendItems = false)
	{
		setProperty("properties/mission_id",CurrentStatus.currentLevel.ToString());
		// The mission name is the bare level number, e.g. "45", where the level path writes "Order
		// #45".
		setProperty("properties/mission_name",CurrentStatus.currentLevel.ToString());
		setProperty("properties/helped_facebook_id",helpFriendId);
		setProperty("properties/mission_status",status);
		setProperty("properties/mission_start_ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now));
		setProperty("properties/mission_type","help_a_friend");
	
		switch(status){
			case 0:
			case 20:
				break;
			default:
				fillMissioStatistic(mode,quit,this);
				break;
		}		
		
		//不同的动作，关联此次关卡，取关卡的id
		setProperty("properties/mission_unique_key",WELVINOMissionEventData.missionUniqueKey);
		
		// A retry records one acorn spend whose amount is the current price PaymentMgr returns for
		// booster_help_friend_again.
		if(retry){
			ArrayList consumedItem = new ArrayList();
			System.Collections.Hashtable item = new Hashtable();
			item["resource_name"] = "acorns";
			item["resource_id"] = "acorns";
			item["resource_type"] = "currency";			
			item["resource_amount"] = PaymentMgr.inst.requestBoosterPrice("booster_help_friend_again");
			consumedItem.Add(item);
			
			setProperty(string.Format("properties/c{0}/resources_spent",m_collectionIndex++),consumedItem);
		}
	}
	
	//helper method
	private static ArrayList getMissionParameters(IGameMode mode)
	{
		// Each parameter is a name/value pair with the value as a string. scoreTargets must hold
		// at least three entries, because indexes 1 and 2 are read as the two-star and three-star
		// thresholds.
		ArrayList parameterArray = new ArrayList();
		GameConf conf = mode.conf;
		List<int> scoreTargets = conf.scoreTargets();
		addHt2Array(parameterArray,"initial_moves",conf.moveLimit().ToString());
		addHt2Array(parameterArray,"points_2_stars",scoreTargets[1].ToString());
		addHt2Array(parameterArray,"points_3_stars",scoreTargets[2].ToString());
		addHt2Array(parameterArray,"frozen_fruits_rate",conf.ffRate.ToString());
		addHt2Array(parameterArray,"butterfly_number",conf.getItemCountByType(FruitType.SUPER_BOMB).ToString());
		return parameterArray;
	}
	
	private static void addHt2Array(ArrayList list, string name, string value)
	{
		// A fresh table per call, so the Add calls never meet an existing key; the list keeps
		// insertion order.
		Hashtable ht = new Hashtable();
		ht.Add("name",name);
		ht.Add("value",value);
		list.Add(ht);
	}

	private static void fillMissioStatistic(IGameMode mode, bool isQuit, WELVINOMissionEventData eventData)
	{
		// Remaining moves are granted plus bought minus used: 20 + 5 - 18 gives "7".
		eventData.setProperty("properties/moves_remaining",(mode.getMovesNum() + mode.getMovesBuy() - mode.getMovesUsed()).ToString());
		eventData.setProperty("properties/moves_used",mode.getMovesUsed().ToString());
		eventData.setProperty("properties/moves_buy",mode.getMovesBuy().ToString());
		int finalPoints = ScoreHolder.inst.getScore();
		eventData.setProperty("properties/points_final",finalPoints.ToString());
		eventData.setProperty("properties/star",mode.conf.CalcNumStarsForScore(finalPoints) .ToString());
		// On quit, points_initial repeats the current score and so equals points_final; otherwise
		// it takes mode.scoreBeforeBlast.
		if(isQuit)
			eventData.setProperty("properties/points_initial",ScoreHolder.inst.getScore().ToString());
		else
			eventData.setProperty("properties/points_initial",mode.scoreBeforeBlast.ToString());
		eventData.setProperty("properties/no_possible_moves",mode.noPossibleMoves.ToString());
	}
	
	protected void initCommonParameters(bool isAddSpendItems = false)
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		// The timestamp comes from DateTime.Now through DateUtils.ConvertDateTimeInt and is stored
		// as a string, while properties/level keeps whatever type getTopLevel returns.
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","mission");
		setProperty("user_id",UserProxy.inst.uid);
		setProperty("session_id",WELVINOConfig.Session);
		setProperty("properties/app_version",Settings.VERSION);
		setProperty("properties/os",FSUtil.getOperationSystem());
		setProperty("properties/os_version",FSUtil.getOperationSystemVersion());
		setProperty("properties/ip",FSUtil.getIpAddress());
		setProperty("properties/lang",BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
		setProperty("properties/level",UserProxy.inst.getTopLevel());
		setProperty("properties/facebook_id",UserProxy.inst.fbid);
		setProperty("properties/install_ts",WELVINOConfig.InstallTime);
		setProperty("properties/mac_address",IxneLixBI.inst.macAddress);		
		setProperty("properties/android_id",IxneLixBI.inst.androidID);
		setProperty("properties/gaid",IxneLixBI.inst.googleAdvertisingID);

		// Runs after the common fields are set and before any mission fields, on the same root
		// table.
		if(isAddSpendItems)
			FruitScootBooster.appendInGame(m_propertyHashTable);
	}
}
