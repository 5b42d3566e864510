using System.Collections.Generic;

/// <summary>
/// A Facebook request to send: players by id, others by invite token, and the data it carries.
/// </summary>
public class FBRequestData
{
	public List<string> listIDs = new List<string>();
	public List<string> listTokens = new List<string>();
	public string requestMessage;
	public string requestTitle;
	public FBRequestType requestType;
	public object userData;
}
