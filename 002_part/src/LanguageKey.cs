namespace Global
{
	/// <summary>
	/// The keys of the language table (Data/Language): one text the game shows per key.
	/// </summary>
	public enum LanguageKey
	{
		DISCONNECT_TIP,
		LANGUUAGE_KEY_309,
	}
}
