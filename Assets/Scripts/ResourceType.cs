/// <summary>
/// A reward that is no item: its item code in the item table (which names it for the prompt).
/// </summary>
public enum ResourceType
{
	Exp = 1,
	GCash = 2,
	MCash = 3,
}
