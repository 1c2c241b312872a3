using System.Collections.Generic;

/// <summary>
/// The pop-ups' data. Every call hands out a fresh template, so a caller may change the one it
/// gets.
/// </summary>
public class PopUpConfig : SA_Singleton<PopUpConfig>
{
	public PopUpTemplate GetPopUpTemplate (PopUp id)
	{
		return ConfigReader.Read<PopUpTemplate> ("PopUps").Find (p => p.ID == id.ToString ());
	}
}
