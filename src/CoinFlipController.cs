/*
 * Drives the coin-flip result display. Start caches the coin mesh and two labels, so the setup
 * methods need the object to have been active once. StartCoinFlip activates the object and fires
 * the animator's FlipCoin trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinFlipController : MonoBehaviour 
{
	private GameObject coinObject;
	private MeshRenderer coinMesh;
	private Text winnerText;
	private Text drawText;

	void Start()
	{
		coinObject = transform.Find("CoinFlip").gameObject;
		coinMesh = coinObject.GetComponent<MeshRenderer>();
		drawText = transform.Find("DrawText").GetComponent<Text>();
		winnerText = transform.Find("WinnerName").GetComponent<Text>();
	}

	public void SetupCoinColours(Color winnerColour, Color loserColour)
	{
		Material lowMat = new Material(coinMesh.materials[1]);
		Material highMat = new Material(coinMesh.materials[2]);

		lowMat.color = loserColour;
		highMat.color = winnerColour;


		// Slot 0 keeps its material; slots 1 and 2 become new copies tinted with the loser and
		// winner colours.
		coinMesh.sharedMaterials = new Material[3] {coinMesh.materials[0], lowMat, highMat};
	}

	public void SetupWinnerText(string winnerName)
	{
		drawText.text = "Draw";
		winnerText.text = winnerName;
	}

	public void StartCoinFlip()
	{
		gameObject.SetActive(true);
		GetComponent<Animator>().SetTrigger("FlipCoin");
	}
}
