/// <summary>
/// A pop-up button's look: its colour, its text token and an extra text (a price, say).
/// </summary>
public class PopUpButton
{
	public string Color;
	public string Text;
	public string AdditiveText;
}
