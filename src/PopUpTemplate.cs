using System;
using System.Collections.Generic;

/// <summary>
/// A pop-up: title and text tokens, its picture (ImgName "empty" for text only), its buttons and
/// its Priority (a higher one is shown first).
/// </summary>
public class PopUpTemplate
{
	public string ID;
	public string Title;
	public string Text;
	public string ImgName;
	public string CornerImgName;
	public int Priority;
	public bool CloseByAnyClick = true;
	public List<PopUpButton> Buttons = new List<PopUpButton> ();

	[System.Text.Json.Serialization.JsonIgnore]
	public Action<int> OnClose;
}
