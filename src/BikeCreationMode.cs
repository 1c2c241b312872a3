/// <summary>
/// Ways a bike can be created; Gameplay is the only one.
/// </summary>
public enum BikeCreationMode
{
	Gameplay
}
