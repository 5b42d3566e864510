/// <summary>
/// Kinds of HTTP request; HRT_None is the zero default value.
/// </summary>
public enum HttpRequestType
{
	HRT_None,
	HRT_CheckUpdate,
	HRT_Login,
	HRT_XXX,
	HRT_YYY
}
