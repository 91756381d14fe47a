/// <summary>
/// The dancer's slots by name, as indices of PlayerField.parts; the dancer's part children are
/// named after them.
/// </summary>
public enum PlayerPart
{
	Coat = 2,
	Trousers = 3,
	Wing = 6,
}
