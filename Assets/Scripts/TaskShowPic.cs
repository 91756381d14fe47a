/*
 * Shows one task-state icon chosen by matching a label's text against four localized strings.
 */
using UnityEngine;

using System;

public class TaskShowPic : MonoBehaviour {

	public UILabel labelState;
	
	public GameObject notFinish,hasGet,notGet,hasFinish;
	
	private bool first = true;
	
	// Use this for initialization
	void Start () 
	{
		// All icons start hidden until the label has text.
		notFinish.SetActive(false);
		hasGet.SetActive(false);
		notGet.SetActive(false);
		hasFinish.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Decides only once. The first frame with non-empty label text shows at most one icon, and
		// text matching none of the four strings leaves all icons hidden for good.
		if(labelState.text != String.Empty && first)
		{
			if(labelState.text == UserMgr.getInstance.languageReader[LanguageKey.STATE_STATIS_TASK_GET_LIST_ACK_TIP1])
			{
				notGet.SetActive(true);
			}
			else if(labelState.text == UserMgr.getInstance.languageReader[LanguageKey.STATE_STATIS_TASK_GET_LIST_ACK_TIP2])
			{
				hasGet.SetActive(true);
			}
			else if(labelState.text == UserMgr.getInstance.languageReader[LanguageKey.STATE_STATIS_TASK_GET_LIST_ACK_TIP3])
			{
				hasFinish.SetActive(true);
			}
			else if(labelState.text == UserMgr.getInstance.languageReader[LanguageKey.STATE_STATIS_TASK_GET_LIST_ACK_TIP4])
			{
				notFinish.SetActive(true);
			}
			first = false;
		}
	}
}
