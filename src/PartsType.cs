/// <summary>
/// Body parts a customization point can belong to.
/// </summary>
public enum PartsType
{
	head,
	body,
	legs
}
