/// <summary>
/// The codes a pop-up's buttons answer with: in the two- and three-button layouts the first
/// button answers YES, the second NO and the third CLOSE; a single button answers CLOSE.
/// </summary>
public static class PopUpResults
{
	public const int YES = 1;
	public const int NO = -1;
	public const int CLOSE = 0;
}
