/// <summary>
/// The programme kinds football and lottery, valued 0 and 1.
/// </summary>
public enum TVProgramme
{
	football,
	lottery
}
