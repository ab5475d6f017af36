/*
 * Fills a player detail panel with name, rating and a fitness bar. In that bar, width follows the
 * fitness number and colour blends along a green-orange-red scale. Start caches the child Text
 * components by object name, and Awake caches the rating background, so setters called before
 * Start leave their text unchanged.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Sprites;
using UnityEngine.UI;

public class PlayerDetailsController : MonoBehaviour
{
    public Color[] fitnessColour;

    private GameObject fitnessTextGO;
    private Text fitnessText;
    private GameObject ratingTextGO;
    private Text ratingText;
    private Text nameText;
    private Text cardTimeText;
    private Image ratingBGImage;

    private Transform ft;
    private RectTransform rt;
    private Image fi;


    private void Awake()
    {
        ratingBGImage = gameObject.transform.Find("RatingBG").GetComponent<Image>();
    }

    void Start()
    {
        // Replaces whatever fitnessColour the inspector set with a three-step scale ordered from
        // full fitness to empty.
        fitnessColour = new Color[] {Util.HexToColour("1C991D"), Util.HexToColour("FF7A00"), Util.HexToColour("FF0000") };

        Text[] texts = gameObject.GetComponentsInChildren<Text>();
        for(int i = 0; i < texts.Length; i++)
        {
            if (texts[i].name == "FitnessText")
            {
                fitnessText = texts[i];
            }
            else if (texts[i].name == "RatingText")
            {
                ratingText = texts[i];
            }
            else if (texts[i].name == "PlayerName")
            {
                nameText = texts[i];
            }
            else if (texts[i].name == "CardTime")
            {
                cardTimeText = texts[i];
            }
        }

        ft = gameObject.transform.Find("FitnessBarOuter").Find("FitnessBar");
        rt = ft.GetComponent<RectTransform>();
        fi = ft.GetComponent<Image>();
    }

    void Update()
    {

    }

    public void setFitness(int fitness)
    {
        if (rt != null)
        {
            // The bar width is set to the raw fitness value before it is raised to at least 1.
            rt.sizeDelta = new Vector2(fitness, rt.rect.height);
            // Raising 0 to 1 keeps c1Value below 2. Fitness 0 would give c1Value = 2, so c2 would
            // read fitnessColour[3], past the end of the array.
            if (fitness < 1)
            {
                fitness = 1;
            }
            // Worked example: fitness 75 gives percentage 0.25 and c1Value 0.5. That blends
            // halfway between colour 0 and colour 1, while fitness 100 gives exactly colour 0.
            float percentage = 1f - (fitness / 100f);
            float c1Value = percentage * (fitnessColour.Length - 1);
            Color c1 = fitnessColour[(int)c1Value];
            Color c2 = fitnessColour[(int)(c1Value + 1)];
            float t = c1Value - (int)c1Value;
            fi.color = Color.Lerp(c1, c2, t);
        }
    }

    public void setRating(int rating)
    {
        if (ratingText != null)
        {
            ratingText.text = rating.ToString();
        }
    }

    public void setName(string name)
    {
        if (nameText != null)
        {
            nameText.text = name;
        }
    }

    public void setColour(Color colour)
    {
        ratingBGImage.color = colour;
    }


    public void SetupPlayerOnclick(PlayerUIElement element)
    {
    }

   

    
}
