/*
 * Lazy singleton, built through the setter on first read.
 */
using UnityEngine;

public class ResourceMgr {

	private static ResourceMgr _instance;
	

	
	public static ResourceMgr instance
	{
		get { 
			if(_instance == null)
			{
				instance = new ResourceMgr();
			}
			return _instance; 
		}
		set{ _instance = value;}
	}







}
