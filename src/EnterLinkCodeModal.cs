/*
 * Sends a typed link code to the server and, when the server reports success, closes the modals,
 * clears PlayerPrefs, hands the response to GameManager and restarts the app. Start must run
 * first, because it finds the input and submit button by name and wires the submit click to
 * SendLinkCode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnterLinkCodeModal : MonoBehaviour
{
	Button Submit;
    InputField CodeInput;
    
    private void Start ()
    {
        Submit = GameObject.Find("SubmitLinkCode").GetComponent<Button>();
        CodeInput = GameObject.Find("CodeInput").GetComponent<InputField>();


		Submit.onClick.AddListener(() => 
		{
			this.SendLinkCode();
		});
	}
	
	private void Update ()
    {
		
	}
	
	public void SendLinkCode ()
    {
		string linkCode = this.CodeInput.text;
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		// A code passes when it is non-empty and holds at least one digit anywhere, so "ab1" is
		// sent and "abc" only shows the wrong-code toast.
		if (!string.IsNullOrEmpty(linkCode) 
            && System.Text.RegularExpressions.Regex.IsMatch(linkCode, @"\d")) 
        {
            AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();

            Dictionary<string, string> ajaxData = new Dictionary<string, string>();
            ajaxData.Add("postaction", "attemptlinkdevice");
            ajaxData.Add("linkcode", linkCode);
            // The platform ID sent with the code comes from PlayerPrefs.
            ajaxData.Add("platformid", PlayerPrefs.GetString("ASDFLKJASFD2321-S03zk"));

            ajaxReq.Post(ajaxData, new AjaxRequestWWWCallback(SendLinkCodeCallback));
		} else 
        {
            gm.ShowToast(Translation.GetText("link-wrong-code"), false);
		}
    }
	
	/// <summary>
	/// Reads the success flag from the JSON; on success PlayerPrefs is cleared before the response
	/// goes to SyncCallbackLinkedAccount and the app restarts.
	/// </summary>
	private void SendLinkCodeCallback (UnityEngine.Networking.UnityWebRequest response) 
    {
		var N = SimpleJSON.JSON.Parse (response.downloadHandler.text);
		bool linkSucceeded = N ["success"].AsBool;

        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        if (linkSucceeded)
        {
            ModalController.Instance().closeAllModals();

            gm.DrawLoadingActionScreen();
            PlayerPrefs.DeleteAll();

            gm.SyncCallbackLinkedAccount(response);
            gm.RestartApp();
        } else
        {
            gm.ShowToast(Translation.GetText("link-wrong-code"), false);
        }
	}
}
