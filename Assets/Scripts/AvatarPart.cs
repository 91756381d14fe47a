/// <summary>
/// The avatar slots as indices of the part arrays. An item's small type is its slot plus
/// MaxPerPart for women's items, so smallType % MaxPerPart is the slot.
/// </summary>
public static class AvatarPart
{
	public const int Hair = 0;
	public const int Face = 1;
	public const int Coat = 2;
	public const int Pants = 3;
	public const int Weapon = 4;
	public const int MaxPerPart = 100;
}
