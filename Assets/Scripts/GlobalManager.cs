using System.Collections.Generic;

/// <summary>
/// Game-wide switches: whether the waiting panel shows for requests, and the requests that never
/// show it.
/// </summary>
public class GlobalManager
{
	public bool waitingOpen = true;
	public List<int> ignoreMessage = new List<int> { 151 }; // the heartbeat's alive answer

	/// <summary>
	/// One setting of the Global table.
	/// </summary>
	public class GlobalInfo
	{
		public string name;
		public string value;
	}

	private Dictionary<string, GlobalInfo> globals = new Dictionary<string, GlobalInfo> ();

	/// <summary>
	/// Takes the Global table: one setting per line, "name,value".
	/// </summary>
	public string streamReader {
		set {
			globals.Clear ();
			foreach (string line in value.Split ('\n')) {
				string[] row = line.TrimEnd ('\r').Split (',');
				if (row.Length > 1) {
					globals [row [0]] = new GlobalInfo { name = row [0], value = row [1] };
				}
			}
		}
	}

	/// <summary>
	/// The setting of that name, null when the table has none.
	/// </summary>
	public GlobalInfo this [string name] {
		get { return globals.ContainsKey (name) ? globals [name] : null; }
	}

	/// <summary>
	/// Diamonds a quick divorce costs.
	/// </summary>
	public int divorce_cost {
		get { return int.Parse (this ["divorce_cost"].value); }
	}

	/// <summary>
	/// Diamonds the wedding room costs when it is not free.
	/// </summary>
	public int wedding_cost {
		get { return int.Parse (this ["wedding_cost"].value); }
	}
}
