/*
 * Holds task-related text tables keyed by integer id, behind one lazily created shared instance;
 * every table except the tips stores each row as a string array.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskMgr
{
	private static TaskMgr instance;
	public int nTaskID = 0;
	
	public byte byTaskNew;
	
	/// <summary>
	/// SortedDictionary returns the ids in ascending order when enumerated.
	/// </summary>
	public SortedDictionary<int, string[]> _discreteInfo = new SortedDictionary<int, string[]>();			//信息
	public SortedDictionary<int, string[]> _discreteRandName = new SortedDictionary<int, string[]>();		//随便名规则
	public SortedDictionary<int, string[]> _discreteGuide = new SortedDictionary<int, string[]>();
	public SortedDictionary<int, string[]> _discreteRingPrice = new SortedDictionary<int, string[]>();		//价格	
	public SortedDictionary<int, string> _discreteTips = new SortedDictionary<int, string>();		//提示
	
	
	public static TaskMgr getInstance{
		get {
			if (instance == null) 
			{
				instance = new TaskMgr();
			}
			return instance;
		}
	}

}
