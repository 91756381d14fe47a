/// <summary>
/// Item codes with a meaning of their own: None is an empty slot.
/// </summary>
public static class EquipNum
{
	public const int None = 0;
}
