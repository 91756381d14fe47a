/*
 * Keeps the families the client knows of, in a public dictionary keyed by family index. Each entry
 * is built with only its name and rank, and its other fields keep their defaults until they are
 * set.
 */
using System.Collections.Generic;

/// <summary>
/// The families the game has been told about, by family index.
/// </summary>
public class FamilyInformationManager : Singleton<FamilyInformationManager>
{
	public class FamilyInformation
	{
		public int id;
		public string name;
		public int rank;
		public string leader;
		public byte level;
		public int experience;
		public byte insignia;
		public int membership;
		public int memberMax;
		public string announcement;
		public int TransferUserIndex;
		public int TransferMinutes;

		public FamilyInformation (string name, int rank)
		{
			this.name = name;
			this.rank = rank;
		}
	}

	public Dictionary<int, FamilyInformation> _familyInformations = new Dictionary<int, FamilyInformation> ();
}
