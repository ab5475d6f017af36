/*
 * Shows a grey cooldown overlay for each ability slot and drains it against the match clock, which
 * is SeController's match time plus its live time, instead of real time. Start finds each slot's
 * timer and layer children and hides them, and StartTimer shows both with a full fill. Update then
 * subtracts the match time that has passed since lastMatchTime and shrinks the fill until the slot
 * runs out and hides. SetGreyedOut shows every overlay full and stops Update from counting, and
 * nothing shown clears that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityObjectTimer : MonoBehaviour {

    private SeController seController;
    /// <summary>
    /// Cooldown length in match-clock seconds. fillAmount is currentTime divided by this, so 2.5
    /// seconds left shows a half-filled image.
    /// </summary>
    private float timeToCountdown = 5f;
    /// <summary>
    /// Match-clock reading at the last decrement, shared by all slots. StartTimer resets it so that
    /// time before the start isn't charged to the cooldown.
    /// </summary>
    private float lastMatchTime = 0f;
    private const int numberOfAbilities = 1;

    public CanvasGroup[] timerObjects = new CanvasGroup[numberOfAbilities];
    public CanvasGroup[] layerObjects = new CanvasGroup[numberOfAbilities];
    public Image[] imageObjects = new Image[numberOfAbilities];
    public bool[] countingDown = new bool[numberOfAbilities];
    public float[] currentTime = new float[numberOfAbilities];

    private bool greyedOut = false;

    // Use this for initialization
    void Start () {
        seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
	
		for(int i = 0; i < numberOfAbilities; i++) {
            // Child names are 1-based: slot 0 looks for CooldownGreyTimer1 and CooldownGreyLayer1.
            Transform timerTransform = transform.Find("CooldownGreyTimer" + (i + 1));
            Transform layerTransform = transform.Find("CooldownGreyLayer" + (i + 1));
            // Only the timer child is checked. A slot without it keeps null entries, which Update,
            // StartTimer and IsCounting skip.
            if(timerTransform != null) {
                timerObjects[i] = timerTransform.GetComponent<CanvasGroup>();
                layerObjects[i] = layerTransform.GetComponent<CanvasGroup>();
                imageObjects[i] = timerTransform.GetComponent<Image>();

                timerObjects[i].alpha = 0f;
                layerObjects[i].alpha = 0f;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        if(!greyedOut) {
            for (int i = 0; i < numberOfAbilities; i++) {
                if (timerObjects[i] != null && countingDown[i]) {
                    // The countdown moves only while nextEngineState is below 100 and the clock
                    // has advanced, so a stalled clock freezes it. Example: currentTime 5 and the
                    // clock going from 10.0 to 10.5 give 4.5 and a fill of 0.9.
                    if (seController.sm.match.nextEngineState < 100 && (seController.sm.match.time + seController.GetLiveTime()) > lastMatchTime) {
                        currentTime[i] -= ((seController.sm.match.time + seController.GetLiveTime()) - lastMatchTime);
                        lastMatchTime = (seController.sm.match.time + seController.GetLiveTime());
                    }

                    // The test is strictly below zero, so a slot at exactly 0 keeps counting until
                    // the next decrement pushes it under.
                    if (currentTime[i] < 0) {
                        currentTime[i] = 0;
                        countingDown[i] = false;
                        timerObjects[i].alpha = 0f;
                        layerObjects[i].alpha = 0f;
                    }
                    imageObjects[i].fillAmount = currentTime[i] / timeToCountdown;
                }
            }
        }
	}

    public void StartTimer(int timerIndex) {
        if(timerIndex < numberOfAbilities && timerIndex >= 0) {
            if(timerObjects[timerIndex] != null) {
                countingDown[timerIndex] = true;
                currentTime[timerIndex] = timeToCountdown;
                lastMatchTime = (seController.sm.match.time + seController.GetLiveTime());
                timerObjects[timerIndex].alpha = 1f;
                imageObjects[timerIndex].fillAmount = 1;
                layerObjects[timerIndex].alpha = 1f;
            }
        } else {
            Util.DebugLog("Timer index must be between 0 and " + 0 + ", got: " + timerIndex);
        }
    }

    /// <summary>
    /// Ends a countdown at once and hides the overlay. It expects an index whose objects Start
    /// found.
    /// </summary>
    public void ForceFinish(int timerIndex) {
        currentTime[timerIndex] = 0;
        countingDown[timerIndex] = false;
        timerObjects[timerIndex].alpha = 0f;
        layerObjects[timerIndex].alpha = 0f;
        imageObjects[timerIndex].fillAmount = 0;
    }

    public void SetGreyedOut() {
        if(!greyedOut) {
            for(int i = 0; i < numberOfAbilities; i++) {
                timerObjects[i].alpha = 1f;
                imageObjects[i].fillAmount = 1;
                layerObjects[i].alpha = 1f;
            }
            greyedOut = true;
        }
    }

    public bool IsCounting(int timerIndex) {
        if(timerIndex < numberOfAbilities && timerIndex >= 0) {
            if(timerObjects[timerIndex] != null) {
                return countingDown[timerIndex];
            }
        } else {
            Util.DebugLog("Timer index must be between 0 and " + 0 + ", got: " + timerIndex);
        }
        return false;
    }
}
