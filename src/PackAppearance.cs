/*
 * Picks a pack texture from Resources by pack level and puts it on a copy of the skinned mesh's
 * material.
 */
using UnityEngine;

public class PackAppearance : MonoBehaviour {

    public void LoadPackMaterial(int packLevel)
    {
        // Level 4, for example, loads "PACK_MATERIAL_SILVER"; 8, 9 and any other unlisted level
        // fall back to FREE.
        string packID = "PACK_MATERIAL_";
        switch(packLevel)
        {
            case 1://Free
                packID += "FREE";
                break;
            case 2://Goal
                packID += "GOAL";
                break;
            case 3://Standard
                packID += "BRONZE";
                break;
            case 4://Premium
                packID += "SILVER";
                break;
            case 5://Platinum
                packID += "GOLD";
                break;
            case 6://Legend
                packID += "CHAMPIONS";
                break;
            case 7://ULTIMATE
                packID += "ULTIMATE";
                break;
            case 10://League
                packID += "LEAGUE";
                break;
            default://Free
                packID += "FREE";
                break;
        }

        // Copying the shared material keeps the texture change off other renderers that share the
        // original.
        Material mat = new Material(GetComponent<SkinnedMeshRenderer>().sharedMaterial);
        mat.mainTexture = Resources.Load<Texture2D>(packID);
        GetComponent<SkinnedMeshRenderer>().sharedMaterial = mat;
    }
}
