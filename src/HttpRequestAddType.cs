/// <summary>
/// Three modes for adding a request; HRAT_None is the zero default.
/// </summary>
public enum HttpRequestAddType
{
	HRAT_None,
	HRAT_Override,
	HRAT_NoRepeat
}
