/*
 * Owns every UI panel by name under container, with activePanel as the single entry point. The
 * first request for a name loads its prefab through the callback loader; initPanel then
 * instantiates and registers it and re-enters activePanel with first_create true. Deactivation
 * either hides a persistent panel or destroys and forgets it. Update serves deferred requests and
 * drives ResourceLoader each frame. The static instance is set in Awake and cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIContainer : MonoBehaviour {
	public GameObject container;
	public string[] initPanels;
	protected Dictionary<string, GameObject> panelsByName = new Dictionary<string, GameObject>();

	public string asyncPanel = string.Empty;

	public int depth = 1;
	protected static UIContainer instance = null;

	void Start () {

		// The layout is authored at 960x640 (ratio 1.5) and keeps its height. A relatively wider
		// screen only shows more at the sides; a narrower one shrinks the container to fit its
		// width, e.g. 960x720 gives 1.333 / 1.5 ≈ 0.89.
		float aspect = 960.0f / UnityEngine.Screen.width;
		float aspect2 = 640.0f / UnityEngine.Screen.height;
		if (aspect < aspect2) {
		} else {
			float originratio = 1.5f;
			float ratio =  (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
			container.transform.localScale = Vector3.one * ratio / (originratio);
		}

		// Start runs after every Awake, so the instance is already set when the configured initial
		// panels open in order.
		for (int i = 0; i < initPanels.Length; i++) {
			activePanel (initPanels [i], true);
		}
	}

	void Awake () {
		instance = this;
	}

	// Update is called once per frame
	void Update () {
		if (!string.IsNullOrEmpty (asyncPanel)) {
			UIContainer.getInstance().activePanel(asyncPanel, true);
			asyncPanel = string.Empty;
		}
		ResourceLoader.getInstance ().loadAll ();
	}

	public static UIContainer getInstance() {
		return instance;
	}

	public Dictionary<string, GameObject> getAllPanels() {
		return panelsByName;
	}

	/// <summary>
	/// With first_create true, which only initPanel passes, the object is enabled but
	/// PanelBase.activePanel is not called from here.
	/// </summary>
	public void activePanel(string ui, bool act, bool effect = false, bool isResetPanelDepth = true, bool scale_zero_first = false, bool preload = false, bool first_create = false) {
		if (act) {
			if(!panelsByName.ContainsKey(ui)) {
				initPanel(ui, act, effect, isResetPanelDepth, scale_zero_first, preload);
			} else {
				bool active = panelsByName[ui].activeSelf;
				// When preload is set, an already registered panel is hidden instead of shown.
				if(!preload) {
					panelsByName[ui].SetActive(true);
					UIPanel panel = panelsByName[ui].GetComponent<UIPanel>();
					if(panel != null) {
						BoxCollider box = panel.GetComponent<BoxCollider>();
						// A collider is added only once, sized to the panel's widgets.
						if(box == null) {
							box = panel.gameObject.AddComponent<BoxCollider>();
							NGUITools.UpdateWidgetCollider(panel.gameObject);
							box.enabled = true;
						}
					}

					if(isResetPanelDepth) {
						resetPanelDepth(panelsByName[ui]);
					}

					if(!first_create) {
						PanelBase panel_base = panelsByName[ui].GetComponent<PanelBase>();
						if(panel_base != null) {
							panel_base.activePanel();
						}
					}
				} else {
					panelsByName[ui].SetActive(false);
				}
			}
		} else {
			// Names never registered are ignored. A registered panel without a PanelBase is left
			// as it is.
			if(!panelsByName.ContainsKey(ui))
				return;

			PanelBase panel = panelsByName[ui].GetComponent<PanelBase>();
			if(panel != null) {
				panel.deactivePanel();
				if(!panel.isPersisten) {
					cleanNgui(panelsByName[ui].transform);
					panelsByName.Remove(ui);

					//re-render
					foreach(GameObject g in panelsByName.Values) {
						if(g.activeSelf) {
							g.SetActive(false);
							g.SetActive(true);
						}
					}
				} else {
					panelsByName[ui].SetActive(false);
				}
			}
		}
	}

	public void initPanel(string ui, bool act, bool effect = false, bool isResetPanelDepth = true, bool scale_zero_first = false, bool preload = false) {
		ResourceHelper.Instantiate("panel/" + ui, "panel/" + ui, (name, obj) => {
			// A name may be requested again while its load is pending. The later callback returns
			// here, dropping that request's flags instead of creating a duplicate.
			if(panelsByName.ContainsKey(ui)) {
				return;
			}
			GameObject go = GameObject.Instantiate(obj) as GameObject;
			// Reparenting keeps world position, so the prefab's own local offset is saved and
			// restored relative to container.
			Vector3 pos = go.transform.localPosition;

			go.transform.name = ui;
			go.transform.parent = container.transform;

			go.transform.localPosition = pos;
			// Registered inactive so the nested activePanel call decides visibility.
			go.SetActive(false);

			if(scale_zero_first) {
				go.transform.localScale = Vector3.zero;
			} else {
				go.transform.localScale = Vector3.one;
			}

			UIAnchor anchor = go.GetComponent<UIAnchor>();
			if(anchor != null) {
				anchor.container = container;
			}

			if(effect) {
				TweenAlpha ta = go.AddComponent<TweenAlpha>();
				ta.from = 0.0f;
				ta.to = 1.0f;
				ta.duration = 0.6f;
				ta.ResetToBeginning();
				ta.enabled = true;
			}
			panelsByName.Add(ui, go);

			activePanel(ui, act, effect, isResetPanelDepth, scale_zero_first, preload, true);
		}, false);
	}

	/// <summary>
	/// Gives each panel in the hierarchy, the parent included, a band of 50 depths. For new_depth 3
	/// and three panels the depths are 150, 151 and 152, and the parent ends at 150. More than 50
	/// panels run into the next band.
	/// </summary>
	public void resetPanelDepth(UIPanel parent, int new_depth) {
		UIPanel[] list = parent.GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < list.Length; ++i) {
			int diff = list[i].depth - parent.depth;
			list[i].depth = new_depth * 50 + i;
		}
		parent.depth = new_depth * 50;
	}

	public void resetPanelDepth(GameObject ui) {
		NGUITools.BringForward(ui);
	}

	/// <summary>
	/// The panel opens on the next Update, not within this call.
	/// </summary>
	public void activePanelAsync(string panel) {
		asyncPanel = panel;
	}

	public bool isPanelActive(string ui) {
		if(!panelsByName.ContainsKey(ui))
			return false;
		return panelsByName[ui].activeSelf;
	}

	/// <summary>
	/// True when any registered, active panel is flagged modal, such as an open MessagePanel.
	/// </summary>
	public bool hasModelPanel() {
		Dictionary<string, GameObject>.Enumerator it = panelsByName.GetEnumerator();
		while(it.MoveNext()) {
			GameObject go = it.Current.Value;
			if(go != null) {
				PanelBase panel_base = go.GetComponent<PanelBase>();
				if(panel_base != null && panel_base.gameObject.activeSelf && panel_base.isModel) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gives every registered panel its deactivePanel call, then empties the registry and destroys
	/// this object's hierarchy.
	/// </summary>
	void OnDestroy() {
		Dictionary<string, GameObject>.Enumerator it = panelsByName.GetEnumerator();
		while(it.MoveNext()) {
			GameObject go = it.Current.Value;
			if(go != null) {
				PanelBase panel_base = go.GetComponent<PanelBase>();
				if(panel_base != null) {
					panel_base.deactivePanel();
				}
			}
		}

		panelsByName.Clear();
		cleanNgui(transform);
		instance = null;
	}

	/// <summary>
	/// Destroys the root GameObject, children included.
	/// </summary>
	public static void cleanNgui(Transform root) {
		Destroy(root.gameObject);
	}
}
