/*
 * Loads the TrackBlocks config in its constructor and keeps it twice: as a list, searched linearly
 * by ProductId with the first match winning, and as a dictionary keyed by block Id.
 */
using System.Collections.Generic;

public class TrackBlocksConfig : NonMonoSingleton<TrackBlocksConfig>
{
	public List<TrackBlockTemplate> BlocksList;

	public Dictionary<string, TrackBlockTemplate> Blocks = new Dictionary<string, TrackBlockTemplate> ();

	public TrackBlocksConfig ()
	{
		BlocksList = ConfigReader.Read<TrackBlockTemplate> ("TrackBlocks");
		// A repeated Id makes Dictionary.Add throw, which fails construction.
		foreach (TrackBlockTemplate block in BlocksList)
			Blocks.Add (block.Id, block);
	}

	/// <summary>
	/// The block a product opens, or null.
	/// </summary>
	public TrackBlockTemplate GetBlockByProductId (string productId)
	{
		return BlocksList.Find (b => b.ProductId == productId);
	}
}
