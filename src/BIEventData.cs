/*
 * Holds an event record as nested Hashtables addressed by slash-separated paths and converts it to
 * and from JSON text. setProperty walks or creates one table per segment and sets the last
 * segment's value. getProperty walks the same path and returns null when any segment is missing.
 */
using System;
using System.Collections;

public class BIEventData
{
	protected Hashtable m_propertyHashTable = new Hashtable();
	private static readonly char m_separater = '/';
	
	public BIEventData()
	{
	
	}

	/// <summary>
	/// The record's root table, for the payload files that append to it.
	/// </summary>
	public Hashtable propertyTable
	{
		get { return m_propertyHashTable; }
	}
	
	public void setProperty(string fullPropertyName,object propertyValue)
	{
		Hashtable tempHt = m_propertyHashTable;
		
		// For example "properties/c0/mission_parameters" splits into three segments: two tables,
		// then the stored value.
		string[] names = fullPropertyName.Split(m_separater);
		for(int i = 0; i < names.Length; i++)		
		{
			string name = names[i];
			
			if(i == names.Length -1)
			{
				tempHt[name] = propertyValue;
			}
			else
			{
				if(!tempHt.ContainsKey(name))
				{
					tempHt[name] = new Hashtable();
				}
				tempHt = tempHt[name] as Hashtable;
			}
		}		
	}
	
	public object getProperty(string fullPropertyName)
	{
		Hashtable tempht = m_propertyHashTable;
		
		string[] names = fullPropertyName.Split(m_separater);
		for(int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			if(i == names.Length -1)
			{
				if(tempht.Contains(name))
				{
					return tempht[name];
				}
			}
			else
			{
				if(!tempht.ContainsKey(name))
				{
					break;
				}
				tempht = tempht[name] as Hashtable;
			}
		}	
		return null;
	}
	
	public string serialzeToJsonString()
	{
		string jsonData = JSON.JsonEncode(m_propertyHashTable);
		// Strips newlines, carriage returns and tabs, including any inside string values, so the
		// text stays on one line.
		return jsonData.Replace("\n",string.Empty).Replace("\r",string.Empty).Replace("\t",string.Empty);
	}
	
	public void deserializeFromJsonString(string jsonString)
	{
		try{
		// Any exception from decoding is swallowed and the previous table is kept.
		m_propertyHashTable = JSON.JsonDecode(jsonString) as Hashtable;
		}catch(Exception){
		
		}
	}
}
