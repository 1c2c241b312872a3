// The block choice (the TrackBlocks scene) and the bike choice's rows in the Garage: a row with a
// button for each block and each bike, wired to its handler with its id, as the scenes hold them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void TrackBlocks()
	{
		Built("TrackBlocks", root =>
		{
			TrackBlocksUIController blocks = root.AddComponent<TrackBlocksUIController>();
			foreach (TrackBlockTemplate block in TrackBlocksConfig.Instance.BlocksList)
			{
				string id = block.Id;
				blocks.BlockLabels.Add(ButtonRow(id, root.transform, () => blocks.BlockButtonClick(id)));
			}
			ButtonRow("BackButton", root.transform, blocks.ButtonBackClick).text = "Back";
		});
	}

	static void BikeRows(ChooseBikeController choose)
	{
		foreach (BikeTemplate bike in BikesConfig.Instance.BikesList)
		{
			string id = bike.Id;
			choose.BikeLabels.Add(ButtonRow(id, choose.ChooseBikeUI.transform, () => choose.BikeButtonClick(id)));
		}
	}

	static Text ButtonRow(string name, Transform parent, Action click)
	{
		Text row = Label(name, parent, "");
		row.gameObject.AddComponent<Button>().onClick.AddListener(click);
		return row;
	}
}
