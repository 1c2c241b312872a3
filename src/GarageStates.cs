/// <summary>
/// Garage screens; PlayerData saves them as numbers, so their order matters.
/// </summary>
public enum GarageStates
{
	SofaScreen,
	ChooseBikeScreen,
	StickmanCustomizationScreen,
	BikeUpgradesScreen,
	DailyChallengeScreen
}
