/*
 * Loading screen driven by static fields the caller sets before activation: type, and for tollgate
 * loads also tollgate and tollgateStage. Activation starts a cover slideshow and actionForward.
 * actionForward clears loaded resources, resets the slider, picks content by type and preloads it.
 * Its callback starts actionEnter, which prepares the zone or arena, fills the slider, may open
 * StartupPanel, closes this panel and opens the HP, HUD and combo panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingPanel : PanelBase {
	public static LoadingPanel instance;
	public static LoadingEventType type;
	public static Schemas.TollgateConfigTollgate tollgate;
	public static Schemas.TollgateConfigTollgateStage tollgateStage;
	public static LoadingEventType lastType;

	public static string scene_id = "0";

	void Start () {
		MusicManager.prepare ();
	}

	void Awake () {
		instance = this;
	}
	
	void Update () {
	}

	public override void activePanel ()
	{
		base.activePanel ();

		StartCoroutine (actionForward ());
		StartCoroutine (actionChangeCover ());
	}

	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}

	/// <summary>
	/// Static, so the slideshow resumes where it stopped on the next activation. A value of 2 shows
	/// loading/3 and wraps to 0.
	/// </summary>
	static public int cover_idx = 0;
	IEnumerator actionChangeCover() {
		while (true) {
			setTexture("Panel/Cover", "loading/" + (cover_idx + 1));
			cover_idx = (cover_idx+1) % 3;
			yield return new WaitForSeconds(1.0f);
		}
	}

	IEnumerator actionEnter() {
		// preload true makes UIContainer load ShopPanel but keep it inactive.
		if (type == LoadingEventType.PrepareTollgateFront || type == LoadingEventType.EnterTollgate) {
			UIContainer.getInstance().activePanel("CopyGoPanel", false);
			UIContainer.getInstance().activePanel("ShopPanel", true, false, true, false, true);

			yield return new WaitForSeconds(1.0f);
			Zone.prepare(tollgate, tollgateStage, true);
			LoadingPanel.instance.upateSliderProgress(1.0f, string.Empty);
			yield return new WaitForSeconds(1.0f);

			// StartupPanel opens only when the current stage is the tollgate's first stage,
			// compared by id.
			if (tollgate.stage[0].id == tollgateStage.id) {
				UIContainer.getInstance().activePanel("StartupPanel", true);
			}
			UIContainer.getInstance().activePanel("LoadingPanel", false);
		} else if (type == LoadingEventType.EnterArena) {
			LoadingPanel.instance.upateSliderProgress(1.0f, string.Empty);
			yield return new WaitForSeconds(1.0f);

			UIContainer.getInstance().activePanel("StartupPanel", true);
			UIContainer.getInstance().activePanel("LoadingPanel", false);
			Arena.prepare();
		} else if (type == LoadingEventType.EnterEndless) {
			Game.initPlayer();
			Game.initPlayer2();
			UIContainer.getInstance().activePanel("CopyGoPanel", false);

			yield return new WaitForSeconds(1.0f);

			if (tollgate.stage[0].id == tollgateStage.id) {
				UIContainer.getInstance().activePanel("StartupPanel", true);
			}
			UIContainer.getInstance().activePanel("LoadingPanel", false);
			Zone.prepare(tollgate, tollgateStage, true);
		}


		// These three open with isResetPanelDepth false, so they are not brought forward.
		UIContainer.getInstance().activePanel ("HpPanel", true ,false ,false ,false ,false);
		UIContainer.getInstance().activePanel ("HUDPanel", true ,false ,false ,false ,false);
		UIContainer.getInstance().activePanel("ComboPanel", true ,false ,false ,false ,false);
	}
	
	IEnumerator actionForward() {
		UISlider slider = transform.Find("Progress Bar").GetComponent<UISlider>();
	
		ResourceLoader.getInstance ().removeAll ();
		slider.value = 0;

		if (type == LoadingEventType.PrepareTollgateFront || type == LoadingEventType.EnterTollgate) {
			// actionEnter is started by name only from these preload callbacks.
			Zone.preload(LoadingPanel.tollgateStage, () => {
				StartCoroutine("actionEnter");
			});
		} else if (type == LoadingEventType.EnterEndless) {
			// Endless always uses the first entry of copy list 2 and its first stage. It stores
			// both in the statics that actionEnter reads.
			List<Schemas.CopyConfigCopy> copy_list = CopyConfig.getCopyConfigList(2);
			LoadingPanel.tollgate = TollgateConfig.findById(copy_list[0].id.ToString());
			LoadingPanel.tollgateStage = LoadingPanel.tollgate.stage[0];
			Zone.preload(LoadingPanel.tollgateStage, () => {
				StartCoroutine("actionEnter");
			});
		} else if (type == LoadingEventType.EnterArena) {
			List<Schemas.CopyConfigCopy> copy_list = CopyConfig.getCopyConfigList(3);
			// Random.Range with ints excludes the upper bound, so the index is 0..Count-1. These
			// locals shadow the statics, which stay unchanged for arena.
			Schemas.CopyConfigCopy copy = copy_list[UnityEngine.Random.Range(0, copy_list.Count)];
			Schemas.TollgateConfigTollgate tollgate = TollgateConfig.findById(copy.id.ToString());
			Schemas.TollgateConfigTollgateStage tollgateStage = tollgate.stage[0];
			Arena.preload(tollgateStage, () => {
				StartCoroutine("actionEnter");
			});
		}

		// Keeps this coroutine alive until the slider reaches 1, which actionEnter sets through
		// upateSliderProgress.
		while (slider.value < 1) {
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void upateSliderProgress(float progress, string current) {
		UISlider slider = transform.Find("Progress Bar").GetComponent<UISlider>();
		slider.value = progress;
	}
}
