/*
 * Animates four crowd materials by stepping their main texture offset back and forth. Start copies
 * each crowd set's material and assigns the copy to both the lower set and, if present, the
 * matching upper set. Each material has its own ping-pong value, starting phase and speed, so the
 * sets move out of step. SetCrowdPaused switches every set to one slower speed rather than
 * stopping it.
 */
using UnityEngine;

public class CrowdUVAnimator : MonoBehaviour {
	MeshRenderer crowd1;
	MeshRenderer crowd2;
	MeshRenderer crowd3;
	MeshRenderer crowd4;

	MeshRenderer crowd1Upper;
	MeshRenderer crowd2Upper;
	MeshRenderer crowd3Upper;
	MeshRenderer crowd4Upper;

	/// <summary>
	/// Staggered starting phases, one per crowd set.
	/// </summary>
	private float[] pingPongs = new float[] {0f, 0.31f, 0.62f, 0.93f};
	private bool[] increasings = new bool[] {true, true, true, true};
	/// <summary>
	/// Seconds for one sweep from 0 to 1 or back, per crowd set.
	/// </summary>
	private float[] animateTimes = new float[] {0.34f, 0.21f, 0.42f, 0.50f};
	private const int TOTAL_CROWD_OBJECTS = 4;
	private bool increasing = true;
	private float slowAnimateTime = 0.7f;
	private float normalAnimateTime = 0.3f;
	private float animateTime = 0.3f;
	private float pingPonger = 0f;
	private const float TOTAL_FRAMES = 4f;
	private float uvMax = 0.5f;
	private Material[] generatedMaterials = new Material[TOTAL_CROWD_OBJECTS];
	private float currentUVVal = 0f;
	private bool paused;

	// Use this for initialization
	void Start () {
		crowd1 = transform.Find ("CrowdSet01").GetComponent<MeshRenderer>();
		crowd2 = transform.Find ("CrowdSet02").GetComponent<MeshRenderer>();
		crowd3 = transform.Find ("CrowdSet03").GetComponent<MeshRenderer>();
		crowd4 = transform.Find ("CrowdSet04").GetComponent<MeshRenderer>();

		if (transform.Find ("CrowdSet01Upper") != null) {
			crowd1Upper = transform.Find ("CrowdSet01Upper").GetComponent<MeshRenderer> ();
			crowd2Upper = transform.Find ("CrowdSet02Upper").GetComponent<MeshRenderer> ();
			crowd3Upper = transform.Find ("CrowdSet03Upper").GetComponent<MeshRenderer> ();
			crowd4Upper = transform.Find ("CrowdSet04Upper").GetComponent<MeshRenderer> ();
		}

		generatedMaterials[0] = new Material(crowd1.material);
		generatedMaterials[1] = new Material(crowd2.material);
		generatedMaterials[2] = new Material(crowd3.material);
		generatedMaterials[3] = new Material(crowd4.material);
		crowd1.sharedMaterial = generatedMaterials[0];
		crowd2.sharedMaterial = generatedMaterials[1];
		crowd3.sharedMaterial = generatedMaterials[2];
		crowd4.sharedMaterial = generatedMaterials[3];

		if (crowd1Upper != null) {
			crowd1Upper.sharedMaterial = generatedMaterials [0];
			crowd2Upper.sharedMaterial = generatedMaterials [1];
			crowd3Upper.sharedMaterial = generatedMaterials [2];
			crowd4Upper.sharedMaterial = generatedMaterials [3];
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < TOTAL_CROWD_OBJECTS; i++) {
			if(paused){
				// While paused, every set uses the slower 0.7 second sweep.
				animateTime = slowAnimateTime;
			}else{
				animateTime = animateTimes[i];
			}
			
			if (increasings [i] == true) {
				pingPongs[i] += Time.deltaTime / animateTime;
				// Clamping at either end and flipping the direction flag makes the value bounce
				// between 0 and 1.
				if (pingPongs[i] > 1f) {
					pingPongs[i] = 1f;
					increasings [i] = false;
				}

			} else {
				pingPongs[i] -= Time.deltaTime / animateTime;
				if (pingPongs[i] < 0f) {
					pingPongs[i] = 0f;
					increasings [i] = true;
				}
			}
			// The value is quantised to four offsets: 0, 0.125, 0.25 and 0.375. Example: 0.6 *
			// 0.75 * 4 = 1.8, which rounds to 2; 2 / 4 * 0.5 = 0.25.
			currentUVVal = Mathf.Round (pingPongs [i] * 0.75f * TOTAL_FRAMES) / TOTAL_FRAMES * uvMax;

			generatedMaterials[i].SetTextureOffset ("_MainTex", new Vector2 (currentUVVal, 0f));
		}
	}

	public void SetCrowdPaused(bool pause){
		paused = pause;
	}
}
