/// <summary>
/// A dancer's sex as PlayerControl.SetSex takes it: 1 is the male dancer.
/// </summary>
public enum Sex : byte
{
	WOMAN = 0,
	MAN = 1,
}
