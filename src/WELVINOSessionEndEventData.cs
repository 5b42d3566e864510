/*
 * Builds a session_end record with only identity fields, a fixed session_length of 0 and the
 * player's top level; it carries no app, device or locale fields.
 */
using UnityEngine;
using System;

public class WELVINOSessionEndEventData: WELVINOEventData
{
	public WELVINOSessionEndEventData()
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","session_end");
		setProperty("user_id",UserProxy.inst.uid);
		setProperty("session_id",WELVINOConfig.Session);
		setProperty("properties/session_length",0);//先填死的，此值为可选参数
		setProperty("properties/level",UserProxy.inst.getTopLevel());	
	}
}
