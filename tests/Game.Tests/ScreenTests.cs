/*
 * Drives the game through the test harness to check three screens: the loading screen that leads
 * into a preloaded level, the prompt dialog with its parent and expiry, and the quit notice raised
 * by the back key. Each test starts a level with GameRun.Start, steps frames through Host, then
 * asserts on scene objects and manager singletons.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void LoadingScreenLeadsToTheLevel ()
	{
		GameRun.Start ("StateCommunityHall");
		UserMgr.getInstance.ReadLanguages (SingletonBehaviour<AssetUpdate>.instance);
		Preload.PreloadScene ("Shopping Mall");
		GameRun.Until (() => Application.loadedLevelName == "StatePreLoad", "the loading screen");
		// The shop state is already current while the loading level is showing, before the shop
		// level itself has loaded.
		Assert.Equal (State.StateShop, ModelLocator.getInstance.CurState);
		Preload preload = GameRun.Find<Preload> ("StatePreLoad");
		Host.Frame ();
		// After one frame the tip label must hold one of the values of the discrete tips table.
		Assert.Contains (preload.tips.text, TaskMgr.getInstance._discreteTips.Values);
		float before = preload._Progress.sliderValue;
		Host.RunFrames (3);
		Assert.True (preload._Progress.sliderValue > before, "the progress bar moves");
		TweenPosition[] letter = preload.LoadL.GetComponents<TweenPosition> ();
		// The first tween of the letter has already moved it away from its start position.
		Assert.NotEqual (letter [0].from, letter [0].transform.localPosition);
		// LoadResetFinish has to put the letter back at its from position and enable both tweens
		// again.
		preload.LoadResetFinish ();
		Assert.True (letter [0].enabled && letter [1].enabled && letter [0].transform.localPosition == letter [0].from);
		GameRun.Until (() => Application.loadedLevelName == "Shopping Mall", "the shop");
	}

	[Fact]
	public void PromptShowsOnceUnderItsParent ()
	{
		GameRun.Start ("Pieces"); // no object tagged Prompt: the prompt is dropped
		PromptDlg.getInstance.initSimpleByTag ("领取成功");
		Assert.Empty (GameRun.Prompts ());
		GameRun.Start ("StatePreLoad");
		GameObject parent = GameObject.Find ("UI Root (2D)/Camera/Anchor - TopLeft/PanelBase");
		// init sets the position and the parent, so the initSimple calls that follow show their
		// prompts under that parent.
		PromptDlg.getInstance.init ("领取成功", new Vector3 (0, 90, -250), parent);
		PromptDlg.getInstance.initSimple ("领取成功");
		Assert.Equal (new[] { "领取成功" }, GameRun.Prompts ());
		Assert.Equal (parent.transform, GameObject.Find ("PanelReward(Clone)").transform.parent);
		PromptDlg.getInstance.initSimple ("背包已满");
		Assert.Equal (new[] { "领取成功", "背包已满" }, GameRun.Prompts ());
		// Both prompts are gone within the 2.5 seconds waited.
		Host.Wait (2.5f);
		Assert.Empty (GameRun.Prompts ());
	}

	[Fact]
	public void BackKeyOnTheLoadingScreenQuits ()
	{
		GameRun.Start ("StatePreLoad");
		// The languages are read first because the notice text is compared with an entry of the
		// language reader.
		UserMgr.getInstance.ReadLanguages (SingletonBehaviour<AssetUpdate>.instance);
		Host.PressKey (KeyCode.Escape);
		Host.Frame ();
		Assert.True (NoticeDlg.instance.actived);
		Assert.Equal (UserMgr.getInstance.languageReader [LanguageKey.LANGUUAGE_KEY_309], NoticeDlg.instance.text.text);
		// Escape only opens the notice. The quit request comes from its OnOK.
		NoticeDlg.instance.SendMessage ("OnOK");
		Assert.True (Host.quitRequested);
	}
}
