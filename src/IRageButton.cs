/// <summary>
/// Button contract with a click action and hover enter and exit events.
/// </summary>
public interface IRageButton
{
	void Click();

	void HoverIn();

	void HoverOut();
}
