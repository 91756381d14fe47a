using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The music table (Data/Music: a header row, then "id,name,isBgm" rows).
/// </summary>
public class MusicInfoManager
{
	private Dictionary<int, string> songs = new Dictionary<int, string> ();
	private List<int> bgms = new List<int> ();

	public MusicInfoManager ()
	{
		StringReader reader = new StringReader (((TextAsset)Resources.Load ("Data/Music", typeof(TextAsset))).text);
		reader.ReadLine ();
		for (string line = reader.ReadLine (); !string.IsNullOrEmpty (line); line = reader.ReadLine ()) {
			string[] row = line.Split (',');
			songs [int.Parse (row [0])] = row [1];
			if (row [2].Trim () == "1") {
				bgms.Add (int.Parse (row [0]));
			}
		}
	}

	/// <summary>
	/// A background song, chosen at random.
	/// </summary>
	public int BgmSongID ()
	{
		return bgms [Random.Range (0, bgms.Count)];
	}

	public string GetSongNameByID (int id)
	{
		return songs [id];
	}
}
