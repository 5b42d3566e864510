/*
 * Builds one session string per run, on first read, from the device identifier and the current
 * time.
 */
using System;
using UnityEngine;
 
class BISessionModule
{
	static string _session = string.Empty;
	public static string session { get{
            if (_session == string.Empty) 
	    {
              _session = create();
	      }
	    return _session;
	    }
	}
	static string create(){
		string id = SystemInfo.deviceUniqueIdentifier;
		
		return id+"_"+DateUtils.ConvertDateTimeInt(DateTime.Now);
		}
}
