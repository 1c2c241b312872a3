// The block choice (the TrackBlocks scene) and the bike choice's rows in the Garage: a row named by
// its block's or bike's id, whose button is the controller's handler with that id (see README).
using UnityEngine;

public static partial class Scenes
{
	static void TrackBlocks()
	{
		Built("TrackBlocks", root =>
		{
			TrackBlocksUIController blocks = root.AddComponent<TrackBlocksUIController>();
			foreach (TrackBlockTemplate block in TrackBlocksConfig.Instance.BlocksList)
				blocks.BlockLabels.Add(Label(block.Id, root.transform, ""));
			Panel("BackButton", root.transform, "Back");
		});
	}

	static void BikeRows(ChooseBikeController choose)
	{
		foreach (BikeTemplate bike in BikesConfig.Instance.BikesList)
			choose.BikeLabels.Add(Label(bike.Id, choose.ChooseBikeUI.transform, ""));
	}
}
