/*
 * Picks a sprite by numeric index and puts it on this object's SpriteRenderer, with one method per
 * image set. The arena methods build the resource name from a city and a suffix, so index 3 in
 * LoadArenaImagePortrait loads LondonPortrait-4-3; the division method uses rank names instead.
 * Every switch ends in a default, so any index gets some name. Resources.Load returns null for a
 * name with no asset, and that null then clears the sprite.
 */
using UnityEngine;

public class ArenaImageController : MonoBehaviour {

    /// <summary>
    /// Icon set: -1 and unlisted indexes give MissingIcon, 0 gives TrainingIcon, and 1 to 9 map to
    /// cities.
    /// </summary>
    public void LoadArenaImage(int index) {
        Sprite spr;

        string image = "Icon";

        // Both -1 and the default lead to the missing image, so listing -1 changes nothing in the
        // result.
        switch (index) {
            case -1: spr = Resources.Load<Sprite>("Missing" + image); break;
            case 0: spr = Resources.Load<Sprite>("Training" + image); break;
            case 1: spr = Resources.Load<Sprite>("Paris" + image); break;
            case 2: spr = Resources.Load<Sprite>("Cairo" + image); break;
            case 3: spr = Resources.Load<Sprite>("London" + image); break;
            case 4: spr = Resources.Load<Sprite>("Rio" + image); break;
            case 5: spr = Resources.Load<Sprite>("Moscow" + image); break;
            case 6: spr = Resources.Load<Sprite>("Shanghai" + image); break;
            case 7: spr = Resources.Load<Sprite>("NewYork" + image); break;
            case 8: spr = Resources.Load<Sprite>("Tokyo" + image); break;
            case 9: spr = Resources.Load<Sprite>("Rome" + image); break;
            default: spr = Resources.Load<Sprite>("Missing" + image); break;
        }

        GetComponent<SpriteRenderer>().sprite = spr;
    }

    /// <summary>
    /// Index 0 loads the same Paris image as index 1, unlike the icon set, where 0 is Training. -1
    /// and unlisted indexes give the missing image.
    /// </summary>
    public void LoadArenaImagePortrait(int index) {
        Sprite spr;

        string image = "Portrait-4-3";

        switch (index) {
            case -1: spr = Resources.Load<Sprite>("Missing" + image); break;
            case 0: spr = Resources.Load<Sprite>("Paris" + image); break;
            case 1: spr = Resources.Load<Sprite>("Paris" + image); break;
            case 2: spr = Resources.Load<Sprite>("Cairo" + image); break;
            case 3: spr = Resources.Load<Sprite>("London" + image); break;
            case 4: spr = Resources.Load<Sprite>("Rio" + image); break;
            case 5: spr = Resources.Load<Sprite>("Moscow" + image); break;
            case 6: spr = Resources.Load<Sprite>("Shanghai" + image); break;
            case 7: spr = Resources.Load<Sprite>("NewYork" + image); break;
            case 8: spr = Resources.Load<Sprite>("Tokyo" + image); break;
            case 9: spr = Resources.Load<Sprite>("Rome" + image); break;
            default: spr = Resources.Load<Sprite>("Missing" + image); break;
        }

        GetComponent<SpriteRenderer>().sprite = spr;
    }

    /// <summary>
    /// Same mapping as the portrait set with the Landscape-4-3 suffix, so 0 and 1 both load Paris.
    /// </summary>
    public void LoadArenaImageLandscape(int index) {
        Sprite spr;

        string image = "Landscape-4-3";

        switch (index) {
            case -1: spr = Resources.Load<Sprite>("Missing" + image); break;
            case 0: spr = Resources.Load<Sprite>("Paris" + image); break;
            case 1: spr = Resources.Load<Sprite>("Paris" + image); break;
            case 2: spr = Resources.Load<Sprite>("Cairo" + image); break;
            case 3: spr = Resources.Load<Sprite>("London" + image); break;
            case 4: spr = Resources.Load<Sprite>("Rio" + image); break;
            case 5: spr = Resources.Load<Sprite>("Moscow" + image); break;
            case 6: spr = Resources.Load<Sprite>("Shanghai" + image); break;
            case 7: spr = Resources.Load<Sprite>("NewYork" + image); break;
            case 8: spr = Resources.Load<Sprite>("Tokyo" + image); break;
            case 9: spr = Resources.Load<Sprite>("Rome" + image); break;
            default: spr = Resources.Load<Sprite>("Missing" + image); break;
        }

        GetComponent<SpriteRenderer>().sprite = spr;
    }

    /// <summary>
    /// Career images sit under CareerPitches/ and this set has no missing image, so 0, -1 and any
    /// unlisted index fall back to ParisCareer.
    /// </summary>
    public void LoadArenaImageCareer(int index) {
        Sprite spr;

        string path = "CareerPitches/";
        string image = "Career";

        switch (index) {
            case 1: spr = Resources.Load<Sprite>(path + "Paris" + image); break;
            case 2: spr = Resources.Load<Sprite>(path + "Cairo" + image); break;
            case 3: spr = Resources.Load<Sprite>(path + "London" + image); break;
            case 4: spr = Resources.Load<Sprite>(path + "Rio" + image); break;
            case 5: spr = Resources.Load<Sprite>(path + "Moscow" + image); break;
            case 6: spr = Resources.Load<Sprite>(path + "Shanghai" + image); break;
            case 7: spr = Resources.Load<Sprite>(path + "NewYork" + image); break;
            case 8: spr = Resources.Load<Sprite>(path + "Tokyo" + image); break;
            case 9: spr = Resources.Load<Sprite>(path + "Rome" + image); break;
            default: spr = Resources.Load<Sprite>(path + "Paris" + image); break;
        }

        GetComponent<SpriteRenderer>().sprite = spr;
    }

    /// <summary>
    /// Division indexes run in reverse, from beginner at 12 up to master4 at 0; index 7, for
    /// example, loads rookie3. Indexes outside 0 to 12 fall back to beginner.
    /// </summary>
    public void LoadDivisionImage(int index) {
        Sprite spr;

        string path = string.Empty;
        string image = string.Empty;

        switch (index) {
            case 12: spr = Resources.Load<Sprite>(path + "beginner" + image); break;
            // Within a rank the number rises as the index falls. 12 loads beginner with no number,
            // while 11 and 10 add 2 and 3.
            case 11: spr = Resources.Load<Sprite>(path + "beginner2" + image); break;
            case 10: spr = Resources.Load<Sprite>(path + "beginner3" + image); break;
            case 9: spr = Resources.Load<Sprite>(path + "rookie1" + image); break;
            case 8: spr = Resources.Load<Sprite>(path + "rookie2" + image); break;
            case 7: spr = Resources.Load<Sprite>(path + "rookie3" + image); break;
            case 6: spr = Resources.Load<Sprite>(path + "professional1" + image); break;
            case 5: spr = Resources.Load<Sprite>(path + "professional2" + image); break;
            case 4: spr = Resources.Load<Sprite>(path + "professional3" + image); break;
            case 3: spr = Resources.Load<Sprite>(path + "master1" + image); break;
            case 2: spr = Resources.Load<Sprite>(path + "master2" + image); break;
            case 1: spr = Resources.Load<Sprite>(path + "master3" + image); break;
            case 0: spr = Resources.Load<Sprite>(path + "master4" + image); break;
            default: spr = Resources.Load<Sprite>(path + "beginner" + image); break;
        }

        GetComponent<SpriteRenderer>().sprite = spr;
    }
}
