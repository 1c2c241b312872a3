/// <summary>
/// Two values, Default and Green, valued 0 and 1.
/// </summary>
public enum TricksNotificationColor
{
	Default,
	Green
}
