/// <summary>
/// The game's states; each name is the name of its level.
/// </summary>
public enum State
{
	StateUpdate,
	StateLogin,
	StatePreLoad,
	StateShop,
	StateGame,
	StateCommunityHall,
	NewDancer,
	StateNewPlayer,
	StatePlayer,
	StateGarden,
	StateLobby,
	StateRoom,
	StateMarry,
	StateTalent,
}
