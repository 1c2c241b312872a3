using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The block choice between the garage and the map. BlockLabels hold a row for each block of
/// TrackBlocksConfig, in its order: an open block's name, a locked one's stars to open and price.
/// </summary>
public class TrackBlocksUIController : Singletone<TrackBlocksUIController>
{
	public List<Text> BlockLabels = new List<Text> ();

	void Start ()
	{
		UnlockController.ActionBlockUnlocked += HandleBlockUnlocked;
		UpdateBlockLabels ();
	}

	void OnDestroy ()
	{
		UnlockController.ActionBlockUnlocked -= HandleBlockUnlocked;
	}

	/// <summary>
	/// A block's button: an open block's map opens; a locked one is bought, by its real-money
	/// product if it has one, else for coins.
	/// </summary>
	public void BlockButtonClick (string blockId)
	{
		TrackBlockTemplate block = NonMonoSingleton<TrackBlocksConfig>.Instance.Blocks[blockId];
		if (block.IsUnlocked)
		{
			Singletone<PlayerData>.Instance.CurrentTrackBlock = block.Id;
			SA_Singleton<BlackLevelLoader>.instance.LoadLevel (Scene.Map);
		}
		else if (!string.IsNullOrEmpty (block.ProductId))
			Singletone<ST_BillingManager>.Instance.Purchase (block.ProductId);
		else
			Singletone<UnlockController>.Instance.UnlockBlock (block);
	}

	public void ButtonBackClick ()
	{
		Singletone<PlayerData>.Instance.UserReturnedFromMap = true;
		SA_Singleton<BlackLevelLoader>.instance.LoadLevel (Scene.Garage);
	}

	private void HandleBlockUnlocked (TrackBlockTemplate block)
	{
		UpdateBlockLabels ();
	}

	private void UpdateBlockLabels ()
	{
		List<TrackBlockTemplate> blocks = NonMonoSingleton<TrackBlocksConfig>.Instance.BlocksList;
		for (int i = 0; i < BlockLabels.Count && i < blocks.Count; i++)
		{
			TrackBlockTemplate block = blocks[i];
			string price = !string.IsNullOrEmpty (block.ProductId) ? Singletone<ST_BillingManager>.Instance.GetProductPrice (block.ProductId)
				: block.Price + " " + SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("coins_many");
			BlockLabels[i].text = block.IsUnlocked ? block.Id
				: block.Id + ": " + block.StarsToOpen + " " + SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("stars") + ", " + price;
		}
	}
}
