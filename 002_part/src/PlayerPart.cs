/// <summary>
/// The dancer's slots by name, as indices of PlayerField.parts.
/// </summary>
public enum PlayerPart
{
	Coat = 2,
	Trousers = 3,
	Wing = 6,
}
