/*
 * Parses "ringcost_" rows from the global text into TaskMgr's _discreteRingPrice table and hands
 * the raw text to GlobalManager.
 */
using UnityEngine;

public class RingPriceText : MonoBehaviour {

	private string str = string.Empty;
	private string[] ringcost = new string[14];
	
	// Use this for initialization
	void Start () {
	
		str = UserMgr.getInstance.globalTxt;
		importCSVStreamReader(str);
		Singleton<GlobalManager>.instance.streamReader = str;
	
	}
	void OnTextLoadFinish(TextAsset asset, params object[] args)
	{
		
		TextAsset textAsset = asset;	
		str = textAsset.text;
		
	
		importCSVStreamReader(str);
		
		Singleton<GlobalManager>.instance.streamReader = str;
		
		textAsset = null;
		
		
		Singleton<AssetManager<TextAsset>>.instance.Unload("Global", OnTextLoadFinish);

	}
	
	// Update is called once per frame
	void Update () {
			
			

	}

	void OnDestroy()
	{
	}
	
	
	
	public void importCSVStreamReader(string str)
	{
			
			
			
			int j = 0;
			
			if (str != string.Empty)
			{
				string[] discreteLines = str.Split('\n');
			
				for (int i = 0; i < discreteLines.Length - 1; i++)
				{
	
					// Matching rows get keys 0, 1, 2 in the order they appear, whatever their line
					// position; j also advances for a row readLine skips as commented, leaving a
					// gap.
					if(discreteLines[i].Contains("ringcost_"))
					{
						// Fields are not trimmed here, so the last field may keep a trailing '\r'.
						readLine(discreteLines[i].Split(','), j);
						j++;
					
					}
				

				
				}
			
			}
	}
	
	private void readLine(string[] discreteInfo, int index)
	{
		if (discreteInfo[0].IndexOf("//") < 0)
		{
			// An existing key keeps its first row.
			if (!TaskMgr.getInstance._discreteRingPrice.ContainsKey(index))
			{
				TaskMgr.getInstance._discreteRingPrice.Add(index, discreteInfo);
			}
		}
	}
	
}
