/*
 * Switches a panel between an abilities view and a substitutes bench using CanvasGroups, and can
 * hide the whole contents or just the subs button. Start must run before the public methods: it
 * caches child 0 as the contents, finds both views, shows abilities, hides the bench and wires the
 * two buttons that call SwapContentsMode.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAbilitiesBar : MonoBehaviour {

	GameObject contents;
	GameObject abilities;
	GameObject subsBench;

	CanvasGroup ablCnvGrp;
	CanvasGroup subCnvGrp;

	const int ABILITIES_SHOWN = 0;
	const int SUBS_BENCH_SHOWN = 1;

	int currentlyShowing;

	void Start () {
		contents = transform.GetChild (0).gameObject;
		abilities = contents.transform.Find("Abilities").gameObject;
		subsBench = contents.transform.Find ("SubsBench").gameObject;

		// Alpha, blocksRaycasts and interactable are set together so a hidden group is neither
		// visible nor clickable.
		ablCnvGrp = abilities.GetComponent<CanvasGroup> ();
		ablCnvGrp.alpha = 1.0f;
		ablCnvGrp.blocksRaycasts = true;
		ablCnvGrp.interactable = true;

		subCnvGrp = subsBench.GetComponent<CanvasGroup> ();
		subCnvGrp.alpha = 0.0f;
		subCnvGrp.blocksRaycasts = false;
		subCnvGrp.interactable = false;

		abilities.transform.Find ("SubsPanel").Find("SubsButton").GetComponent<Button>().onClick.AddListener(() => {
			SwapContentsMode(SUBS_BENCH_SHOWN);
		});

		subsBench.transform.Find ("BackButton").GetComponent<Button> ().onClick.AddListener (() => {
			SwapContentsMode(ABILITIES_SHOWN);
		});
	}

	public void ShowContents(bool state, int playerPos){
		CanvasGroup grp = contents.GetComponent<CanvasGroup> ();

		if (state) {
			grp.alpha = 1.0f;
			grp.blocksRaycasts = true;
			grp.interactable = true;
		} else {
			grp.alpha = 0.0f;
			grp.blocksRaycasts = false;
			grp.interactable = false;
		}
	}

	/// <summary>
	/// Values other than the two constants fall through the switch and change nothing.
	/// </summary>
	public void SwapContentsMode(int mode){
		switch (mode) 
		{
			case ABILITIES_SHOWN:
				ablCnvGrp.alpha = 1.0f;
				ablCnvGrp.blocksRaycasts = true;
				ablCnvGrp.interactable = true;

				subCnvGrp.alpha = 0.0f;
				subCnvGrp.blocksRaycasts = false;
				subCnvGrp.interactable = false;
				break;
			case SUBS_BENCH_SHOWN:
				ablCnvGrp.alpha = 0.0f;
				ablCnvGrp.blocksRaycasts = false;
				ablCnvGrp.interactable = false;

				subCnvGrp.alpha = 1.0f;
				subCnvGrp.blocksRaycasts = true;
				subCnvGrp.interactable = true;
				break;
		}
	}

	/// <summary>
	/// Hiding SubsPanel also makes its SubsButton unreachable, so the bench cannot be opened from
	/// the abilities view.
	/// </summary>
	public void ToggleSubButtonVisibility(bool state){
		CanvasGroup grp = abilities.transform.Find("SubsPanel").GetComponent<CanvasGroup> ();

		if (state) {
			grp.alpha = 1.0f;
			grp.blocksRaycasts = true;
			grp.interactable = true;
		} else {
			grp.alpha = 0.0f;
			grp.blocksRaycasts = false;
			grp.interactable = false;
		}
	}
}
