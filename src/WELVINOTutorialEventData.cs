/*
 * Builds tutorial records whose step number places every tutorial point on one scale: splash
 * screens first, story steps next, then tutorial steps, each index multiplied by TUTORIAL_RATIO.
 * Four constructors cover a splash index, a tutorial type, a story index and a caller-supplied
 * step. Each writes the common fields before the step fields.
 */
using UnityEngine;

public class WELVINOTutorialEventData: WELVINOEventData
{
	/// <summary>
	/// With 100, index 3 becomes step 300.
	/// </summary>
	static int TUTORIAL_RATIO = 100;
	public WELVINOTutorialEventData(int index)
	{
		initCommonParameters();
		setProperty("properties/tutorial_step", index * TUTORIAL_RATIO);
		setProperty("properties/tutorial_step_desc", TutorialConstants.Splashs[index]);
	}
	
	/// <summary>
	/// For an unknown type getTutorialIndex returns -1, giving step -100 and the description prefix
	/// "0-1_".
	/// </summary>
	public WELVINOTutorialEventData(string type, string action = ""){
		initCommonParameters();
		int index = getTutorialIndex(type);
		setProperty("properties/tutorial_step",index * TUTORIAL_RATIO);
		setProperty("properties/tutorial_step_desc",getTutorialDesc(index,type,action));
	}
	
	public WELVINOTutorialEventData(string step, string stepDesc, string bundleName, string timeTaken){
		initCommonParameters();
		setProperty("properties/tutorial_step",step);  //教程步骤，教程ID
		setProperty("properties/tutorial_step_desc",stepDesc); //步骤文字描述
		// Bundle and time taken go at the root of the record, not under properties, and only when
		// non-empty.
		if (!string.IsNullOrEmpty(bundleName)) {
			setProperty("bundle", bundleName);
		}
		if (!string.IsNullOrEmpty(timeTaken)) {
			setProperty("time_taken", timeTaken);
		}
	}
	
	public WELVINOTutorialEventData(int storyIndex, string action){
		initCommonParameters();
		// With 4 splashes, storyIndex 0 gives step 400, right after the last splash step at 300.
		setProperty("properties/tutorial_step",(TutorialConstants.Splashs.Length + storyIndex) * TUTORIAL_RATIO);
		setProperty("properties/tutorial_step_desc",getStoryDesc(storyIndex,action));
	}
	
	private void initCommonParameters()
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","tutorial");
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
	}
	
	protected int getTutorialIndex(string type)
	{
		int tutotialIndex = TutorialConstants.GetStep(type);
		int index = -1;
		if (tutotialIndex != -1) {
			// With 4 splashes, 3 story steps and tutorial step 2, the index is 9, so the step is
			// 900.
			index = TutorialConstants.Splashs.Length + StoryPanel.STORY_STEPS.Length + tutotialIndex;
		}
		return index;
	}
	protected string getTutorialDesc(int index, string type, string action)
	{
		string actionTemp = string.Empty;
		if(action != string.Empty){
			actionTemp = "_" + action;
		}
		
		string numberPrefix = string.Empty;
		// Indexes above 9 are written as they are and lower ones get a leading zero: 12 gives
		// "12_" and 9 gives "09_". A non-empty action adds "_" and the action at the end.
		if(index > 9){
			numberPrefix = index + "_";	
		}else{
			numberPrefix = "0" + index + "_";	
		}
		
		return numberPrefix + type + actionTemp;
	}
	
	public string getStoryDesc(int index, string action){
		string typeDesc = StoryPanel.STORY_STEPS[index].ToString();
		string actionTemp = string.Empty;
		if(action != string.Empty){
			actionTemp = "_" + action;
		}
		
		string numberPrefix = string.Empty;
		// The shown number is one-based and offset by the splash count; below 10 it gets a leading
		// zero.
		int shownNumber = TutorialConstants.Splashs.Length + index + 1;
		if(shownNumber > 9){
			numberPrefix = shownNumber + "_";	
		}else{
			numberPrefix = "0" + shownNumber + "_";	
		}
		return numberPrefix + typeDesc + actionTemp;
	}
}
