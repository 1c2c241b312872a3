/// <summary>
/// The scenes loaded by name; a track's scene is named after its id.
/// </summary>
public enum Scene
{
	Garage,
	Map,
	TrackBlocks,
	TestDrive,
	Track1,
	Track3
}
