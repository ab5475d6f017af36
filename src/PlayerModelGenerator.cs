/*
 * Builds a footballer model from a player's appearance numbers and a kit colour. Either
 * GeneratePlayer overload picks a prefab by height, then sets body meshes by weight and height,
 * kit, skin, sock and optional glove materials, and a hair mesh and material by style and colour.
 * Each Setup helper turns the incoming 1-based codes into indices into the inspector-assigned
 * arrays, falling back to a fixed default for unlisted codes. The PlayerData overload also makes
 * hair render from both sides through DoubleMeshBackfaces.
 */
using UnityEngine;

public class PlayerModelGenerator : MonoBehaviour {
	public GameObject tallPrefab;
	public GameObject mediumPrefab;
	public GameObject shortPrefab;
	public GameObject mediumShortPrefab;
	public GameObject mediumTallPrefab;
	/// <summary>
	/// The hair material arrays are indexed by the hair colour index from SetupHairColour, which
	/// ranges over 0 to 3, so each needs at least four entries.
	/// </summary>
	public Material[] afroHairMat;
	public Material[] longHairMat;
	public Material[] mohecanHairMat;
	public Material[] ponytailHairMat;
	public Material[] shortHairMat;
	public Material[] veryShortHairMat;
	public Material[] shortSidesHairMat;
	public Material[] shortBackSidesHairMat;
	public Mesh afroHairMesh;
	public Mesh longHairMesh;
	public Mesh mohecanHairMesh;
	public Mesh ponytailHairMesh;
	public Mesh shortHairMesh;
	public Mesh veryShortHairMesh;
	public Mesh shortSidesHairMesh;
	public Mesh backAndSidesHairMesh;
	/// <summary>
	/// Indexed by the skin index from SetupSkin, which ranges over 0 to 4, so each array needs at
	/// least five entries.
	/// </summary>
	public Material[] stubbleMat, beardMat, shavedMat;
	Vector2 hairSheetSize = new Vector2 (4.0f, 2.0f);
	/// <summary>
	/// Indexed by the height index from SetupBuild, 0 to 2, so each array needs at least three
	/// meshes.
	/// </summary>
	public Mesh[] kitBig, kitMedium, kitSkinny;
	public Mesh[] skinBig, skinMedium, skinSkinny;
	public Material[] kits;

	/// <summary>
	/// Builds the player from fixture data and returns the new instance. The hair mesh is assigned
	/// as returned, so hairstyle 4 leaves the Hair renderer with a null mesh.
	/// </summary>
	public GameObject GeneratePlayer(SeFixtureInfo.SePlayerInfo playerInfo, int kitColour) {
		float weightValue = playerInfo.weight;
		float heightValue = playerInfo.height;
		int skinColourValue = playerInfo.skinColour;
		int facialHairValue = playerInfo.facialHair;
		int hairColourValue = playerInfo.hairColour;
		int hairStyleValue = playerInfo.hairstyle;
		GameObject player = SetupPrefab (heightValue);
		// The prefab's first child is expected to hold the Kit, Skin and Hair objects that each
		// have a SkinnedMeshRenderer.
		Transform tr = player.transform.GetChild (0);
		Mesh[] meshs = SetupBuild (weightValue, heightValue);
		tr.Find ("Kit").GetComponent<SkinnedMeshRenderer> ().sharedMesh = meshs [0];
		tr.Find ("Kit").GetComponent<SkinnedMeshRenderer> ().material = SetupKit (kitColour);
		tr.Find ("Skin").GetComponent<SkinnedMeshRenderer> ().sharedMesh = meshs [1];
		// Kit colour 0 gets a third material slot on the skin renderer for gloves; every other kit
		// gets only skin and socks.
		int numMat = 2;
		if (kitColour == 0) {
			numMat = 3;
		}
		Material[] mats = new Material[numMat];
		mats [0] = SetupSkin (skinColourValue, facialHairValue);
		mats [1] = SetupSocks (kitColour);
		if (kitColour == 0) {
			mats [2] = SetupGloves (kitColour);
		}
		tr.Find ("Skin").GetComponent<SkinnedMeshRenderer> ().materials = mats;
		Mesh hairMesh = SetupHairMesh (hairStyleValue);
		tr.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().sharedMesh = hairMesh;
		tr.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().material = SetupHairColour (hairColourValue, hairStyleValue);
		return player;
	}

	/// <summary>
	/// Same steps as the fixture overload, except that the hair mesh is passed through
	/// DoubleMeshBackfaces before it is assigned.
	/// </summary>
	public GameObject GeneratePlayer(PlayerData playerData, int kitColour) {
		float weightValue = playerData.weight;
		float heightValue = playerData.height;
		int skinColourValue = playerData.skinColour;
		int facialHairValue = playerData.facialHair;
		int hairColourValue = playerData.hairColour;
		int hairStyleValue = playerData.hairstyle;
		GameObject player = SetupPrefab (heightValue);
		Transform tr = player.transform.GetChild (0);
		Mesh[] meshs = SetupBuild (weightValue, heightValue);
		tr.Find ("Kit").GetComponent<SkinnedMeshRenderer> ().sharedMesh = meshs [0];
		tr.Find ("Kit").GetComponent<SkinnedMeshRenderer> ().material = SetupKit (kitColour);
		tr.Find ("Skin").GetComponent<SkinnedMeshRenderer> ().sharedMesh = meshs [1];
		int numMat = 2;
		if (kitColour == 0) {
			numMat = 3;
		}
		Material[] mats = new Material[numMat];
		mats [0] = SetupSkin (skinColourValue, facialHairValue);
		mats [1] = SetupSocks (kitColour);
		if (kitColour == 0) {
			mats [2] = SetupGloves (kitColour);
		}
		tr.Find ("Skin").GetComponent<SkinnedMeshRenderer> ().materials = mats;
		Mesh hairMesh = SetupHairMesh (hairStyleValue);
		// A null mesh from hairstyle 4 comes back as a new empty Mesh, so the renderer gets an
		// empty mesh rather than null.
		hairMesh = DoubleMeshBackfaces (hairMesh);
		tr.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().sharedMesh = hairMesh;
		tr.Find ("Hair").GetComponent<SkinnedMeshRenderer> ().material = SetupHairColour (hairColourValue, hairStyleValue);
		return player;
	}

	/// <summary>
	/// Compares the height code exactly against 1 to 5; any other value, such as 2.5, gets the
	/// medium prefab.
	/// </summary>
	GameObject SetupPrefab(float height) {
		GameObject modelSetup;
		if (height == 1.0f) {
			modelSetup = Instantiate(shortPrefab);
		} else if (height == 2.0f) {
			modelSetup = Instantiate(mediumPrefab);
		} else if (height == 3.0f) {
			modelSetup = Instantiate(tallPrefab);
		} else if (height == 4.0f) {
			modelSetup = Instantiate(mediumShortPrefab);
		} else if (height == 5.0f) {
			modelSetup = Instantiate(mediumTallPrefab);
		} else {
			modelSetup = Instantiate(mediumPrefab);
		}
		return modelSetup;
	}

	/// <summary>
	/// Loads a Resources material named after the code, e.g. kit colour 3 loads "3_kit".
	/// </summary>
	Material SetupKit(int kitColour) {
		return Resources.Load<Material>(kitColour+"_kit");
	}
	public Material SetupGloves(int kitColour) {
		return Resources.Load<Material>(kitColour+"_gloves");
	}
	/// <summary>
	/// Groups kit colours into six shared sock materials. For example, kit 9 gives sockIndex 3 and
	/// loads "3_socks"; 1001 to 1003 load "5_socks"; an unlisted kit such as 31 falls back to
	/// "1_socks".
	/// </summary>
	public Material SetupSocks(int kitColour) {
		int sockIndex = 0;
		switch(kitColour) {
		case 0: case 7: case 16: case 18:
			sockIndex = 0;
			break;
		case 5: case 8: case 10: case 11: case 22: case 23:
			sockIndex = 1;
			break;
		case 4: case 6: case 21: case 27:
			sockIndex = 2;
			break;
		case 1: case 3: case 9: case 12: case 13: case 14: case 15: case 17: case 19: case 25: case 26: case 28:
			sockIndex = 3;
			break;
		case 2: case 20: case 29: case 30:
			sockIndex = 4;
			break;
		case 1001:
		case 1002:
		case 1003:
			sockIndex = 5;
			break;
		default:
			sockIndex = 1;
			break;
		}
		return Resources.Load<Material>(sockIndex+"_socks");
	}
	/// <summary>
	/// Returns the kit mesh in slot 0 and the matching skin mesh in slot 1. Weight 1 picks skinny,
	/// 3 picks big, and anything else picks medium.
	/// </summary>
	Mesh[] SetupBuild(float weight, float height) {
		Mesh[] meshs = new Mesh[2];
		int heightIndex = 0;
		// Only heights 1 to 3 move the index; 4, 5 and other values keep index 0. So height 5 gets
		// the mediumTall prefab from SetupPrefab but index 0 meshes here.
		switch ((int)height) {
		case 1:
			heightIndex = 0;
			break;
		case 2:
			heightIndex = 1;
			break;
		case 3:
			heightIndex = 2;
			break;
		default:
			break;
		}

		if (weight == 1.0f) {
			meshs [0] = kitSkinny [heightIndex];
			meshs [1] = skinSkinny [heightIndex];
		} else if (weight == 3.0f) {
			meshs [0] = kitBig [heightIndex];
			meshs [1] = skinBig [heightIndex];
		} else {
			meshs [0] = kitMedium [heightIndex];
			meshs [1] = skinMedium [heightIndex];
		}
		return meshs;
	}
	/// <summary>
	/// Maps the skin code to 0 to 4 and the facial hair code to a material set. For example, colour
	/// 1 and facial hair 1 give skin index 3 and return shavedMat[3]. Unlisted codes give skin
	/// index 2 with the beard set.
	/// </summary>
	Material SetupSkin(int colour, int facialHair) {
		int skinColour = 2; //default
		int facialType = 1;//default

		switch (colour) { //shuffle down data
		case 1:
			skinColour = 3;
			break;
		case 2:
			skinColour = 1;
			break;
		case 3:
			skinColour = 0;
			break;
		case 4:
			skinColour = 2;
			break;
		case 5:
			skinColour = 4;
			break;
		default:
			break;
		}
		switch (facialHair) { //shuffle down data
			case 1:
				facialType = 2;
				break;
			case 2:
				facialType = 0;
				break;
			case 3:
				facialType = 1;
				break;
			default:
			break;
		}
		// facialType can only be 0, 1 or 2 at this point, so the default branch is not reached.
		switch (facialType) { //now assign materials
			case 0:
				return stubbleMat [skinColour];
			case 1:
				return beardMat [skinColour];
			case 2:
				return shavedMat [skinColour];
			default:
				return stubbleMat [skinColour];
		}
	}
	/// <summary>
	/// Reorders both codes, then picks the material array by style and the entry by colour. For
	/// example, colour 2 and style 5 return mohecanHairMat[2]. Styles 4 and 7 both use the
	/// short-hair materials.
	/// </summary>
	Material SetupHairColour(int colour, int style) { //This is the setup for the Shader
		int hairColour = 0; //default
		int hairStyle = 0;//default

		switch(colour) { //shuffle down data
		case 1:
			hairColour = 0;
			break;
		case 2:
			hairColour = 2;
			break;
		case 3:
			hairColour = 1;
			break;
		case 4:
			hairColour = 3;
			break;
		default:
			break;
		}
		switch(style) { //shuffle down data
		case 1:
			hairStyle = 5;
			break;
		case 2:
			hairStyle = 1;
			break;
		case 3:
			hairStyle = 0;
			break;
		case 4:
			hairStyle = 4;
			break;
		case 5:
			hairStyle = 2;
			break;
		case 6:
			hairStyle = 3;
			break;
		case 7:
			hairStyle = 4;
			break;
		case 8:
			hairStyle = 6;
			break;
		case 9:
			hairStyle = 7;
			break;
		default:
			break;
		}

		switch (hairStyle) { //now assign materials
		case 0:
			return afroHairMat [hairColour];
		case 1:
			return longHairMat [hairColour];
		case 2:
			return mohecanHairMat [hairColour];
		case 3:
			return ponytailHairMat [hairColour];
		case 4:
			return shortHairMat [hairColour];
		case 5:
			return veryShortHairMat [hairColour];
		case 6:
			return shortSidesHairMat [hairColour];
		case 7:
			return shortBackSidesHairMat [hairColour];
		default:
			return veryShortHairMat [hairColour];
		}
	}
	/// <summary>
	/// Uses the same style reordering as SetupHairColour, except that style 4 maps to -1 and
	/// returns null, so that style has no hair mesh. Unlisted styles get the very short mesh.
	/// </summary>
	Mesh SetupHairMesh (int style) { //This is the setup for the Mesh
		int hairStyle = 0;//default
		switch(style) { //shuffle down data
		case 1:
			hairStyle = 5;
			break;
		case 2:
			hairStyle = 1;
			break;
		case 3:
			hairStyle = 0;
			break;
		case 4:
			hairStyle = -1;
			break;
		case 5:
			hairStyle = 2;
			break;
		case 6:
			hairStyle = 3;
			break;
		case 7:
			hairStyle = 4;
			break;
		case 8:
			hairStyle = 6;
			break;
		case 9:
			hairStyle = 7;
			break;
		default:
			break;
		}

		switch (hairStyle) { //now assign meshes
		case -1:
			return null;	
		case 0:
			return afroHairMesh;	
		case 1:
			return longHairMesh;
		case 2:
			return mohecanHairMesh;
		case 3:
			return ponytailHairMesh;
		case 4:
			return shortHairMesh;
		case 5:
			return veryShortHairMesh;
		case 6:
			return shortSidesHairMesh;
		case 7:
			return backAndSidesHairMesh;
		default:
			return veryShortHairMesh;
		}
	}
	Vector2 GetHairSpritePos(int style) { //Needed to load hair sprites
		Vector2 hairStylePos = new Vector2 (0.0f, 0.0f);//default
		switch(style) { //shuffle down data
		case 1:
			hairStylePos = new Vector2 (2.0f, 0.0f);
			break;
		case 2:
			hairStylePos = new Vector2 (1.0f, 1.0f);
			break;
		case 3:
			hairStylePos = new Vector2 (0.0f, 1.0f);
			break;
		case 4:
			hairStylePos = new Vector2 (3.0f, 0.0f);
			break;
		case 5:
			hairStylePos = new Vector2 (2.0f, 1.0f);
			break;
		case 6:
			hairStylePos = new Vector2 (3.0f, 1.0f);
			break;
		case 7:
			hairStylePos = new Vector2 (0.0f, 0.0f);
			break;
		case 8:
			hairStylePos = new Vector2 (1.0f, 0.0f);
			break;
		default:
			break;
		}
		return hairStylePos;
	}
	/// <summary>
	/// Returns a fixed colour for hair codes 1 to 4 and black for any other code.
	/// </summary>
	public Color GetHairColour(int colour) { //Needed for particles
		switch (colour) {
		case 1:
			return new Color (1.0f, 1.0f, 1.0f);
		case 2:
			return new Color (0.0f, 1.0f, 1.0f);
		case 3:
			return new Color (1.0f, 1.0f, 0.0f);
		case 4:
			return new Color (1.0f, 0.0f, 0.0f);
		default:
			return new Color(0,0,0);

	}
}
	/// <summary>
	/// Returns a new mesh with every vertex and triangle duplicated and the copies facing the other
	/// way. The input mesh is only read, and only positions, UVs, normals and triangles are carried
	/// over.
	/// </summary>
	public Mesh DoubleMeshBackfaces(Mesh mesh) { //DOUBLES UP THE BACKFACES OF THE HAIR
		Mesh newMesh = new Mesh();

		// A null input skips all copying and returns an empty Mesh.
		if (mesh != null)
		{
			Vector3[] verts = mesh.vertices;
			Vector2[] uvs = mesh.uv;
			Vector3[] normals = mesh.normals;

			int vertsLength = verts.Length;

			// The second half, from vertsLength onward, holds copies of each vertex at the same
			// position and UV.
			Vector3[] newVerts = new Vector3[vertsLength * 2];
			Vector2[] newUVs = new Vector2[vertsLength * 2];
			Vector3[] newNormals = new Vector3[vertsLength * 2];

			for (var i = 0; i < vertsLength; i++)
			{
				//verts
				newVerts[i] = newVerts[i + vertsLength] = verts[i];

				//uvs
				newUVs[i] = newUVs[i + vertsLength] = uvs[i];

				//normals
				newNormals[i] = normals[i];
				// Flipped normals make the copied side light as if it faces the other way.
				newNormals[i + vertsLength] = -normals[i];
			}

			//new triangle array
			int[] tris = mesh.triangles;
			int index0;
			int trisLength = tris.Length;
			int[] newTris = new int[trisLength * 2];
			for (var i = 0; i < trisLength; i += 3)
			{
				newTris[i] = tris[i];
				newTris[i + 1] = tris[i + 1];
				newTris[i + 2] = tris[i + 2];

				// The copy's second and third indices are swapped, which reverses the winding. For
				// example, with 100 vertices, triangle (0,1,2) gets the copy (100,102,101).
				index0 = i + trisLength;
				newTris[index0] = tris[i] + vertsLength;
				newTris[index0 + 2] = tris[i + 1] + vertsLength;
				newTris[index0 + 1] = tris[i + 2] + vertsLength;
			}

			//new mesh
			newMesh.vertices = newVerts;
			newMesh.uv = newUVs;
			newMesh.normals = newNormals;
			newMesh.triangles = newTris;
		}

		return newMesh;
	}
}
