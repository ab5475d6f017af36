/*
 * Unity component holding a DataPackData reference; Start and Update are empty.
 */
using UnityEngine;

public class DataPackEditImgPanelController : MonoBehaviour {

	public DataPackData dpc;
	
	void Start () {
	}
	
	void Update () {
	}
}
