/*
 * On click, looks up the modal manager, controller and scroll view found by hierarchy path in
 * Start. It then builds modal contents 9, offset by half the scroll view's height, and starts the
 * controller's scroll-area setup coroutine.
 */
using UnityEngine;

public class ClickEventTest : MonoBehaviour {
	public ModalContentsManager modalContentManager;
	public ModalController modalController;
	public GameObject scrollView;

	void Start(){
		modalContentManager = GameObject.Find ("ModalCanvas").transform.Find("ModalContents").GetComponent<ModalContentsManager>();
		modalController = GameObject.Find ("OverlayCanvas/ModalController(Clone)").GetComponent<ModalController>();
		scrollView = GameObject.Find ("Canvas/Scrollview");
	}

	void Update(){

	}

	/// <summary>
	/// Unity calls OnMouseDown only for objects with a Collider.
	/// </summary>
	private void OnMouseDown(){
		float offsetY = scrollView.GetComponent<RectTransform>().sizeDelta.y / 2;
		GameObject modalContents = modalContentManager.GetModalContents(9, offsetY);
		StartCoroutine(modalController.SetupModalScrollArea(modalContents, scrollView, 9));
	}
}
