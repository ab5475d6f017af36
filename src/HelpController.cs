/*
 * The FAQ reply is parsed into faqData and drawn by cloning two template children of the panel, a
 * heading and a row; each draw first destroys all other children, so a reload replaces the list
 * rather than adding to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// On the help screen (GameManager.helpScreen, "HelpScreen(Clone)"): LoadFAQ closes the modals,
/// shows the screen and asks the server for the FAQ, which is drawn by category: a heading row per
/// catTitle followed by its catCnt title/answer rows.
/// </summary>
public class HelpController : MonoBehaviour
{
    static HelpController instance;
    public FAQData faqData;

    public static HelpController Instance()
    {
        // Until Awake has run, as while the help screen has never been active, the component is
        // taken from GameManager's help screen.
        if (instance == null)
        {
            instance = GameManager.instance.helpScreen.GetComponent<HelpController>();
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void LoadFAQ()
    {
        ModalController.Instance().closeAllModals();
        gameObject.SetActive(true);
        // Each call adds its own AjaxRequest component, so two loads send two requests and each
        // reply redraws the list.
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("postaction", "getFAQ");
        request.Post(postData, LoadFAQCallback);
    }

    void LoadFAQCallback(UnityWebRequest response)
    {
        faqData = JsonUtility.FromJson<FAQDataDownload>(response.downloadHandler.text).faqData;
        DrawFAQ();
    }

    void DrawFAQ()
    {
        Transform panel = transform.Find("BottomPanel/ScrollView/FAQPanel");
        GameObject headingTemplate = panel.Find("FAQHeading").gameObject;
        GameObject rowTemplate = panel.Find("FAQRow").gameObject;
        // Destroy acts at the end of the frame, so removing children inside this loop does not
        // upset it.
        foreach (Transform child in panel)
        {
            if (child.gameObject != headingTemplate && child.gameObject != rowTemplate)
            {
                Destroy(child.gameObject);
            }
        }
        // entry indexes title and answer across all categories: with catCnt {2, 3}, the first
        // heading gets entries 0 and 1, the second 2, 3 and 4.
        int entry = 0;
        for (int category = 0; category < faqData.catTitle.Count; category++)
        {
            GameObject heading = Instantiate(headingTemplate, panel, false);
            heading.GetComponentInChildren<Text>().text = faqData.catTitle[category];
            heading.SetActive(true);
            for (int i = 0; i < faqData.catCnt[category] && entry < faqData.title.Count; i++, entry++)
            {
                GameObject row = Instantiate(rowTemplate, panel, false);
                row.transform.Find("TitleText").GetComponent<Text>().text = faqData.title[entry];
                row.transform.Find("AnswerText").GetComponent<Text>().text = faqData.answer[entry];
                row.SetActive(true);
            }
        }
        headingTemplate.SetActive(false);
        rowTemplate.SetActive(false);
    }
}
