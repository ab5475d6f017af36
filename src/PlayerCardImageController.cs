/*
 * Packs downloaded images into three texture atlases, one each for player pictures, club logos and
 * test DP images. Each atlas keeps a cursor cell, per-id dictionaries of cell coordinates and
 * image size, and a per-id sprite cache. An Add call writes the image at the cursor cell, records
 * it, and moves the cursor along the row, then to the next row. When the last row fills, the
 * cursor returns to row 0 and later images overwrite earlier cells. A Get call must follow an Add
 * for the same id. Otherwise the dictionary lookup throws, which is what the isCached checks let
 * callers avoid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCardImageController : MonoBehaviour {

	public Texture2D playerImageAtlas;
	public Texture2D workingImage;

	public Texture2D clubLogoAtlas;
	public Texture2D workingClubImage;

	public Texture2D TestDPAtlas;
	public Texture2D workingTestDPImage;


	/// <summary>
	/// The atlas is numberOfPlayersMax cells on each side, each cell maxPixelSize pixels; with 16
	/// and 256 that is 4096 pixels per side.
	/// </summary>
	public int numberOfPlayersMax = 16;
	public int maxPixelSize = 256;
	private Vector2 nextPlayerCoordsAvailable = new Vector2(0, 0);
	/// <summary>
	/// These dictionaries are keyed by the id's decimal string, and the coordinates are in cells,
	/// not pixels.
	/// </summary>
	private IDictionary<string, Vector2> playerImageCoords = new Dictionary<string, Vector2>();
	private IDictionary<string, Vector2> playerImageSize = new Dictionary<string, Vector2>();
	private IDictionary<string, Sprite> playerSprites = new Dictionary<string, Sprite>();

	public int numberOfLogosMax = 16;
	public int maxLogoPixelSize = 256;
	private Vector2 nextClubCoordsAvailable = new Vector2(0, 0);
	private IDictionary<string, Vector2> clubLogoCoords = new Dictionary<string, Vector2>();
	private IDictionary<string, Vector2> clubLogoSize = new Dictionary<string, Vector2>();
	private IDictionary<string, Sprite> clubSprites = new Dictionary<string, Sprite>();

	public int numberOfTestDPImg = 1;
	public int maxTestDPPixelSize = 256;
	private Vector2 nextTestDPCoordsAvailable = new Vector2(0, 0);
	private IDictionary<string, Vector2> TestDPLogoCoords = new Dictionary<string, Vector2>();
	private IDictionary<string, Vector2> TestDPLogoSize = new Dictionary<string, Vector2>();
	private IDictionary<string, Sprite> TestDPSprites = new Dictionary<string, Sprite>();

	// Use this for initialization
	void Start () {
		// Every pixel is set to white one call at a time, so the loop runs side squared times:
		// 4096 squared is about 17 million calls here.
		playerImageAtlas = new Texture2D (numberOfPlayersMax * maxPixelSize, numberOfPlayersMax * maxPixelSize);
		// SetPixel only changes the CPU copy. The white fill reaches the GPU on the first Apply,
		// which happens when an image is added.
		for (int x = 0; x < numberOfPlayersMax * maxPixelSize; x++) {
			for (int y = 0; y < numberOfPlayersMax * maxPixelSize; y++) {
				playerImageAtlas.SetPixel(x, y, Color.white);
			}
		}

		clubLogoAtlas = new Texture2D (numberOfLogosMax * maxLogoPixelSize, numberOfLogosMax * maxLogoPixelSize);
		for (int x = 0; x < numberOfPlayersMax * maxPixelSize; x++) {
			for (int y = 0; y < numberOfPlayersMax * maxPixelSize; y++) {
				clubLogoAtlas.SetPixel(x, y, Color.white);
			}
		}

		TestDPAtlas = new Texture2D (numberOfTestDPImg * maxTestDPPixelSize, numberOfTestDPImg * maxTestDPPixelSize);
		// With one test DP cell, this atlas is a single cell of maxTestDPPixelSize pixels per
		// side.
		for (int x = 0; x < numberOfTestDPImg * maxPixelSize; x++) {
			for (int y = 0; y < numberOfTestDPImg * maxPixelSize; y++) {
				TestDPAtlas.SetPixel(x, y, Color.white);
			}
		}


	}

	//PLAYERS

	public void AddImageToPlayerAtlas (Texture2D imageToAdd, int playerID){
		workingImage = imageToAdd;
		Color[] pixelMatrix = workingImage.GetPixels(0);

		int xCoordAtlas = Mathf.FloorToInt(nextPlayerCoordsAvailable.x);
		int yCoordAtlas = Mathf.FloorToInt(nextPlayerCoordsAvailable.y);
		// Rebuilds the atlas if it is missing, for example when a call comes before Start has run.
		if (playerImageAtlas == null) { 
			playerImageAtlas = new Texture2D (numberOfPlayersMax * maxPixelSize, numberOfPlayersMax * maxPixelSize);
			
			for (int x = 0; x < numberOfPlayersMax * maxPixelSize; x++) {
				for (int y = 0; y < numberOfPlayersMax * maxPixelSize; y++) {
					playerImageAtlas.SetPixel(x, y, Color.white);
				}
			}
		}
		// Graphics.CopyTexture copies the source's full width and height to the cell's lower-left
		// corner. A source larger than maxPixelSize therefore reaches into neighbouring cells.
		Graphics.CopyTexture(workingImage, 0, 0, 0, 0, workingImage.width, workingImage.height, playerImageAtlas, 0, 0, xCoordAtlas * maxPixelSize, yCoordAtlas * maxPixelSize);
		playerImageAtlas.Apply();
		// Storing the same id again points it at the new cell, while the old cell's pixels stay in
		// place.
		playerImageCoords[playerID.ToString()] = nextPlayerCoordsAvailable;
		playerImageSize [playerID.ToString ()] = new Vector2 (workingImage.width, workingImage.height);
		// With 16 cells per row the wrap happens after column 15, the last column index.
		if (xCoordAtlas > numberOfPlayersMax - 2) {
			nextPlayerCoordsAvailable.y ++;
			nextPlayerCoordsAvailable.x = 0;
			// When the wrap happens from the last row, y goes back to 0. The next image lands in
			// cell (0,0) and overwrites the image whose id still maps there.
			if (yCoordAtlas > numberOfPlayersMax - 2) {
				UnityEngine.Debug.Log ("!!!  PLAYER IMAGE ATLAS IS FULL  !!!"); 
				nextPlayerCoordsAvailable.y = 0;
			}
		} else {
			nextPlayerCoordsAvailable.x ++;
		}
	}

	/// <summary>
	/// Builds the sprite rectangle from cell times cell size plus the stored image size. Cell (2,1)
	/// with 256-pixel cells and a 200 by 180 image gives a rectangle at (512,256), 200 by 180,
	/// pivoted at its centre.
	/// </summary>
	public Sprite GetImageFromPlayerAtlas(int playerID) {

		Vector2 imageCoords = playerImageCoords [playerID.ToString()];
		Vector2 imageSize = playerImageSize [playerID.ToString ()];

		Sprite playerSprite;
		// Once a sprite is cached for an id it is reused. Later adds under that id change the
		// coordinates and size, but not this sprite.
		if (playerSprites.ContainsKey (playerID.ToString ())) {
			playerSprite = playerSprites[playerID.ToString()];
		} else {
			playerSprite = Sprite.Create (
				playerImageAtlas, 
				new Rect (imageCoords * maxPixelSize, imageSize), 
				new Vector2 (0.5f, 0.5f)
			);
			playerSprites[playerID.ToString()] = playerSprite;
		}
		playerSprite.name = playerID.ToString ();

		return playerSprite;
	}

	public bool isPlayerCached(int playerID){
		if (playerImageCoords.ContainsKey (playerID.ToString ())) {
			return true;
		} else {
			return false;
		}
	}

	// CLUB LOGOS

	public void AddImageToLogoAtlas (Texture2D imageToAdd, int logoID){
		workingClubImage = imageToAdd;
		Color[] pixelMatrix = workingClubImage.GetPixels(0);

		int xCoordAtlas = Mathf.FloorToInt(nextClubCoordsAvailable.x);
		int yCoordAtlas = Mathf.FloorToInt(nextClubCoordsAvailable.y);

		// Unlike the player atlas, logos are written on the CPU with SetPixels and uploaded by the
		// Apply that follows.
		clubLogoAtlas.SetPixels(
			xCoordAtlas * maxLogoPixelSize, 
			yCoordAtlas * maxLogoPixelSize,
			workingClubImage.width,
			workingClubImage.height,
			pixelMatrix
			);


		clubLogoAtlas.Apply();
		clubLogoCoords[logoID.ToString()] = nextClubCoordsAvailable;
		clubLogoSize [logoID.ToString ()] = new Vector2 (workingClubImage.width, workingClubImage.height);
		// This follows the same row-major advance and wrap as the player atlas, using
		// numberOfLogosMax.
		if (xCoordAtlas > numberOfLogosMax - 2) {
			nextClubCoordsAvailable.y ++;
			nextClubCoordsAvailable.x = 0;
			if (yCoordAtlas > numberOfLogosMax - 2) {
				UnityEngine.Debug.Log ("!!!  CLUB LOGO ATLAS IS FULL  !!!"); 
				nextClubCoordsAvailable.y = 0;
			}
		} else {
			nextClubCoordsAvailable.x ++;
		}
	}

	public Sprite GetImageFromLogoAtlas(int logoID) {

		Vector2 imageCoords = clubLogoCoords [logoID.ToString()];
		Vector2 imageSize = clubLogoSize [logoID.ToString ()];

		Sprite clubSprite;
		if (clubSprites.ContainsKey (logoID.ToString ())) {
			clubSprite = clubSprites[logoID.ToString()];
		} else {
			clubSprite = Sprite.Create (
				clubLogoAtlas, 
				new Rect (imageCoords * maxLogoPixelSize, imageSize), 
				new Vector2 (0.5f, 0.5f)
			);
			clubSprites[logoID.ToString()] = clubSprite;
		}
		clubSprite.name = logoID.ToString ();

		return clubSprite;
	}

	public bool isClubCached(int clubID){
		if (clubLogoCoords.ContainsKey (clubID.ToString ())) {
			return true;
		} else {
			return false;
		}
	}


	//test DP

	public void AddImageToTestDPAtlas (Texture2D imageToAdd, int logoID){
		workingClubImage = imageToAdd;
		Color[] pixelMatrix = workingClubImage.GetPixels(0);

		int xCoordAtlas = Mathf.FloorToInt(nextTestDPCoordsAvailable.x);
		int yCoordAtlas = Mathf.FloorToInt(nextTestDPCoordsAvailable.y);

		TestDPAtlas.SetPixels(
			xCoordAtlas * maxTestDPPixelSize, 
			yCoordAtlas * maxTestDPPixelSize,
			workingClubImage.width,
			workingClubImage.height,
			pixelMatrix
		);


		TestDPAtlas.Apply();
		TestDPLogoCoords[logoID.ToString()] = nextTestDPCoordsAvailable;
		TestDPLogoSize [logoID.ToString ()] = new Vector2 (workingClubImage.width, workingClubImage.height);
		// With numberOfTestDPImg at 1, x is always greater than -1. Every add therefore wraps,
		// resets y to 0 and logs the full message, so each image lands in cell (0,0).
		if (xCoordAtlas > numberOfTestDPImg - 2) {
			nextTestDPCoordsAvailable.y ++;
			nextTestDPCoordsAvailable.x = 0;
			if (yCoordAtlas > numberOfTestDPImg - 2) {
				UnityEngine.Debug.Log ("!!!  TEST DP ATLAS IS FULL  !!!"); 
				nextTestDPCoordsAvailable.y = 0;
			}
		} else {
			nextTestDPCoordsAvailable.x ++;
		}
	}

	/// <summary>
	/// Looks ids up in the test DP tables, so it returns whatever was last stored there under
	/// that id.
	/// </summary>
	public Sprite GetImageFromTestDPAtlas(int logoID) {

		// Both lookups throw when the id was never added to the test DP atlas.
		Vector2 imageCoords = TestDPLogoCoords [logoID.ToString()];
		Vector2 imageSize = TestDPLogoSize [logoID.ToString ()];

		Sprite clubSprite;
		if (TestDPSprites.ContainsKey (logoID.ToString ())) {
			clubSprite = TestDPSprites[logoID.ToString()];
		} else {
			clubSprite = Sprite.Create (
				TestDPAtlas, 
				new Rect (imageCoords * maxTestDPPixelSize, imageSize), 
				new Vector2 (0.5f, 0.5f)
			);
			TestDPSprites[logoID.ToString()] = clubSprite;
		}
		clubSprite.name = logoID.ToString ();

		return clubSprite;
	}



}
