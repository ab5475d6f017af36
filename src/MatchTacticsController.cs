/*
 * Runs the in-match tactics screens. These are a tactics button that moves between a bottom and a
 * middle anchor, a tactics modal with formation buttons, a pause timer and fitness blobs, and a
 * panel shown while the opponent uses tactics. Panels are hidden by moving them to x 2500 and
 * shown by moving them to x 0, not by deactivating them. Opening the modal spends one of
 * remainingTactics, snapshots the match tactics data and rewires the modal buttons. Closing
 * without confirming restores the snapshot, while Change sends the new lineup through
 * PitchActionsHandler. Start must run first, because it looks up every referenced object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchTacticsController : MonoBehaviour
    {
        /// <summary>
        /// Lowered on each ShowTacticsModal call. When it is zero as the button is shown, every
        /// click listener is removed, so the button stops sending pause requests.
        /// </summary>
        public int remainingTactics = 4;

        /// <summary>
        /// Starts true, so the HideTacticsButton call in Start really moves the button off screen.
        /// </summary>
        bool tacticsButtonShown = true;
        RectTransform tacticsButtonRect;
        RectTransform tacticsModalRect;
        RectTransform oppTacticsRect;

        public bool tacticsModalVisible = false;

        PauseTimerController tacticsModalTimer;
        PauseTimerController oppModalTimer;

        /// <summary>
        /// Set by SendTactics; while true, ResetTacticsToSnapshot does nothing. Each opening of the
        /// modal clears it.
        /// </summary>
        bool confirmed = false;

        public bool tutorial = false;

        /// <summary>
        /// True while the button sits at the middle anchor; ShowTacticsButton uses it to avoid
        /// moving a visible middle button back to the bottom.
        /// </summary>
        bool middleButtonShown = false;
        bool oppTacticsVisible = false;
        /// <summary>
        /// While true, a click sends a pause request even when SeController does not allow tactics
        /// pauses.
        /// </summary>
        bool oppTacticsButtonShown = false;

        public GameObject spectatorLeaveButton;

        public Sprite blueButton, orangeButton;

        void Start()
        {
            spectatorLeaveButton = GameObject.Find("SpectatorLeaveButton");
            tacticsButtonRect = GetComponent<RectTransform>();
            tacticsModalRect = GameObject.Find("MatchCanvas").transform.Find("TacticsCanvas").GetComponent<RectTransform>();
            tacticsModalTimer = tacticsModalRect.Find("TacticsBackground/Modal/BottomPanel/PauseTimer").GetComponent<PauseTimerController>();
            oppTacticsRect = GameObject.Find("MatchCanvas").transform.Find("OppTacticsBox").GetComponent<RectTransform>();
            oppModalTimer = oppTacticsRect.Find("PauseTimer").GetComponent<PauseTimerController>();
            // oppTacticsVisible is still false here, so only the button is actually moved off
            // screen.
            HideTacticsButton();
            HideOppUsingTactics();
            // A click sends a pause request only if tactics pauses are allowed or the opponent
            // button is shown, and it hides the button and the opponent panel either way.
            GetComponent<Button>().onClick.AddListener(() =>
           {
               SeController sec = GameObject.Find("PitchHolder").GetComponent<SeController>();
               if (sec.tacticsPausable || oppTacticsButtonShown)
               {
                   SendPauseRequest();
               }
               HideTacticsButton();
               HideOppUsingTactics();

           });

            // Set after the click listener is added; the listener needs them only when clicked,
            // which happens after Start.
            tactics = GameObject.Find("GameManager").GetComponent<Tactics>();
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            pitchActionsHandler = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
        }

        void Update()
        {

        }

        public void ShowTacticsButton(bool bottom = true)
        {
            if (!tutorial && !tacticsModalVisible)
            {
                // The call is skipped only when a bottom placement is asked for while the button
                // is visible at the middle anchor.
                if (!bottom || !middleButtonShown || !tacticsButtonShown)
                {
                    if (remainingTactics == 0)
                    {
                        GetComponent<Button>().onClick.RemoveAllListeners();
                    }
                    // Shows how many tactics uses are left.
                    transform.Find("RemainingPanel/RemainingText").GetComponent<Text>().text = remainingTactics.ToString();
                    if (bottom)
                    {
                        tacticsButtonRect.anchoredPosition = new Vector2(72.07f, 1.45f);
                        middleButtonShown = false;
                    }
                    else
                    {
                        tacticsButtonRect.anchoredPosition = new Vector2(0, 299.2f);
                        middleButtonShown = true;
                    }
                    tacticsButtonShown = true;
                }
            }
        }

        public void HideTacticsButton(bool hidingButtonOnOppPopup = false)
        {
            bool hidetacticsButton = true;
            // While the opponent panel is up, the button stays unless the caller passes true.
            if (!hidingButtonOnOppPopup && oppTacticsVisible)
            {
                hidetacticsButton = false;
            }
            if (hidetacticsButton)
            {
                if (tacticsButtonShown)
                {
                    // Moves the button off screen horizontally and keeps its y.
                    tacticsButtonRect.anchoredPosition = new Vector2(2500, tacticsButtonRect.anchoredPosition.y);
                    tacticsButtonShown = false;
                    if (oppTacticsButtonShown)
                    {
                        oppTacticsButtonShown = false;
                    }
                }
            }
        }

        Tactics tactics;
        GameManager gm;
        PitchActionsHandler pitchActionsHandler;
        /// <summary>
        /// Makes SetSubFitness run only the first time the modal opens.
        /// </summary>
        bool opened = false;
        public void ShowTacticsModal()
        {
            spectatorLeaveButton.SetActive(false);
            tacticsModalVisible = true;
            // The use is spent on every opening, even if the modal is closed without changes.
            remainingTactics--;
            tacticsModalRect.anchoredPosition = new Vector2(0, tacticsModalRect.anchoredPosition.y);
            confirmed = false;
            // The snapshot is what Close and Undo go back to.
            CreateTacticsSnapshot();

            Button close = tacticsModalRect.Find("TacticsBackground/Modal/TopPanel/ModalTopPanel/CloseButton").GetComponent<Button>();
            // Listeners are cleared before being added, so handlers do not pile up over repeated
            // openings.
            close.onClick.RemoveAllListeners();
            // Close hides the modal first and then reverts any unconfirmed changes.
            close.onClick.AddListener(() =>
            {
                HideTacticsModal();
                ResetTacticsToSnapshot();
            });

            Button change = tacticsModalRect.Find("TacticsBackground/Modal/ChangeTacticsButton").GetComponent<Button>();
            change.onClick.RemoveAllListeners();
            // Change hides the modal, then SendTactics marks the change as confirmed, so a later
            // reset leaves it in place.
            change.onClick.AddListener(() =>
            {
                HideTacticsModal();
                SendTactics();
            });

            Button undo = tacticsModalRect.Find("TacticsBackground/Modal/UndoTacticsButton").GetComponent<Button>();
            undo.onClick.RemoveAllListeners();
            // Undo reverts without closing. The snapshot is cleared after the first revert, so a
            // second Undo only resets the formation.
            undo.onClick.AddListener(() =>
            {
                ResetTacticsToSnapshot();
            });

            Transform formationButtons = tacticsModalRect.Find("TacticsBackground/Modal/BottomPanel/FormationButtons");

            // There are six formation buttons, Formation0 to Formation5, for formation IDs 1 to 6;
            // the current one gets the highlight colour.
            for (int i = 0; i < 6; i++)
            {
                formationButtons.Find("Formation" + i + "/FormationText").GetComponent<Text>().text = Util.getFormationName(i + 1);

                Transform formationButton = formationButtons.Find("Formation" + i);
                if (i + 1 == Tactics.GetTacticsData(gm).formationID)
                {
                    formationButton.GetComponent<SpriteRenderer>().color = Util.HexToColour("FFE300FF");
                }
                else
                {
                    formationButton.GetComponent<SpriteRenderer>().color = Util.HexToColour("3DA9FFFF");
                }

                formationButton.GetComponent<Button>().onClick.RemoveAllListeners();
                // Each listener captures its own copy. Capturing the shared loop variable i
                // instead would make every button call changeFormation(7) after the loop ends.
                int tempX = i + 1;
                formationButton.GetComponent<Button>().onClick.AddListener(() =>
                {
                    tactics.changeFormation(tempX);
                });
            }

            // The timer starts at 8 seconds. If the opponent panel's timer is already running, it
            // takes that timer's current time, so both show the same countdown.
            tacticsModalTimer.StartTacticsTimer(8f);
            if (oppModalTimer.IsCounting())
            {
                tacticsModalTimer.UpdateTacticsTimer(oppModalTimer.GetCurrentTime());
            }

            Transform[] fitnessBars = tactics.GetAllFitnessBarTransforms();
            SeController seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
            Dictionary<int, cPlayer> yourPlayers = seController.GetAllYourTeamPlayers();
            int[] changedShirtIds = gm.gameData.GetShirtIDsForServerLineup(true);
            for (int i = 0; i < fitnessBars.Length; i++)
            {

                // Needs changedShirtIds to have at least as many entries as fitnessBars, and every
                // ID must be a key in yourPlayers.
                float freshness = yourPlayers[changedShirtIds[i]].freshness;
                // Maps freshness to 0–5 blobs as (2f - 1) * 5, floored at 0. For example 0.8 gives
                // 3 blobs, and 0.5 or less gives none.
                float max = (freshness - (1 - freshness)) * 5;
                int blobsNumber = Mathf.Max(0, Mathf.RoundToInt(max));
                SpriteRenderer[] blobs = new SpriteRenderer[5];
                for (int j = 0; j < 5; j++)
                {
                    blobs[j] = fitnessBars[i].Find("FitnessLevel" + j).GetComponent<SpriteRenderer>();
                }

                if (blobs != null)
                {
                    for (int j = 0; j < blobsNumber; j++)
                    {
                        blobs[j].enabled = true;
                    }
                    for (int j = blobsNumber; j < 5; j++)
                    {
                        blobs[j].enabled = false;
                    }
                }

            }
            if (!opened)
            {
                SetSubFitness();
                opened = true;
            }
        }

        public void HideTacticsModal()
        {
            // The timer's current time goes back to the opponent panel's timer if that panel is
            // still up, and then the modal timer is stopped.
            tacticsModalRect.anchoredPosition = new Vector2(2500, tacticsModalRect.anchoredPosition.y);
            spectatorLeaveButton.SetActive(gm.shouldShowMatchleaveButton());
            if (oppTacticsVisible)
            {
                oppModalTimer.UpdateTacticsTimer(tacticsModalTimer.GetCurrentTime());
            }
            tacticsModalTimer.StopTimer(false);
            tacticsModalVisible = false;
        }

        public void CreateTacticsSnapshot()
        {
            // No snapshot is taken when there is no match tactics data.
            if (gm.gameData.matchTacticsData != null)
            {
                gm.gameData.SetMatchTacticsSnapshot(gm.gameData.matchTacticsData);
            }
        }

        public void ResetTacticsToSnapshot()
        {
            // Revert the changes

            if (!confirmed && gm != null && gm.gameData != null && gm.gameData.matchTacticsDataSnapshot != null)
            {
                if (gm.gameData.matchTacticsDataSnapshot.lineup != null)
                {
                    // The snapshot is cleared after use, so the lineup is reverted at most once
                    // per snapshot.
                    gm.gameData.RevertTacticsToSnapshot(gm.gameData.matchTacticsDataSnapshot);
                    gm.gameData.matchTacticsDataSnapshot = null;
                }
                // Sets the formation to be the formationID on the gm.gameData,
                // therefore normally for non tutorial games sets to old formation as modal changes it
                tactics.changeFormation(gm.gameData.matchTacticsData.formationID);
            }
        }

        public void SendPauseRequest()
        {
            pitchActionsHandler.SendTacticsPauseRequest();
        }

        public void SendTactics()
        {
            // The lineup is sent from gm.gameData as it is after the changes made in the modal.
            confirmed = true;
            pitchActionsHandler.SendNewTacticsLineup(gm.gameData);
        }

        /// <summary>
        /// Show the tactics panel for the opponent
        /// </summary>
        public void ShowOppUsingTactics(bool showButton = true)
        {
            // Does nothing if the panel is already visible, so the timer is not restarted.
            if (!oppTacticsVisible)
            {
                oppTacticsRect.anchoredPosition = new Vector2(0, oppTacticsRect.anchoredPosition.y);
                oppModalTimer.StartTacticsTimer(8f);
                if (showButton)
                {
                    // Puts the tactics button at the middle anchor; the flag set next lets its
                    // click request a pause.
                    ShowTacticsButton(false);
                    oppTacticsButtonShown = true;
                }
                oppTacticsRect.GetComponent<Animator>().SetTrigger("Show");
                oppTacticsVisible = true;
            }
        }

        public void HideOppUsingTactics()
        {
            if (oppTacticsVisible)
            {
                oppTacticsRect.anchoredPosition = new Vector2(2500, oppTacticsRect.anchoredPosition.y);
                oppTacticsRect.GetComponent<Animator>().SetTrigger("Hide");
                oppTacticsVisible = false;
                oppTacticsButtonShown = false;
            }
        }

        /// <summary>
        /// The modal is hidden before the reset; an unconfirmed change is reverted to the snapshot.
        /// </summary>
        public void HideAndResetTactics()
        {
            HideTacticsButton();
            HideTacticsModal();
            HideOppUsingTactics();
            ResetTacticsToSnapshot();
        }

        /// <summary>
        /// all subs have started with 100% fitness, so need to update from seController
        /// </summary>
        public void SetSubFitness()
        {
            Transform[] fitnessBars = tactics.GetAllFitnessBarTransforms();
            SeController seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
            for (int i = 0; i < seController.subFitnessValues.Length; i++)
            {
                // Sub values become a freshness of v * 0.1 + 0.5; for example 3 gives 0.8, which
                // is 3 blobs, and 5 gives 1.0, which is 5 blobs. Sub bars start at fitnessBars
                // index 5.
                float number = seController.subFitnessValues[i] * 0.1f + 0.5f;
                float max = (number - (1 - number)) * 5;
                int blobsNumber = Mathf.RoundToInt(max);
                SpriteRenderer[] blobs = new SpriteRenderer[5];
                for (int j = 0; j < 5; j++)
                {
                    blobs[j] = fitnessBars[5 + i].Find("FitnessLevel" + j).GetComponent<SpriteRenderer>();
                }

                if (blobs != null)
                {
                    for (int j = 0; j < blobsNumber; j++)
                    {
                        blobs[j].enabled = true;
                    }
                    for (int j = blobsNumber; j < 5; j++)
                    {
                        blobs[j].enabled = false;
                    }
                }
            }
            Dictionary<int, cPlayer> yourPlayers = seController.GetAllYourTeamPlayers();
            // Only the first two sub values are written back, to the players with keys 6 and 7.
            yourPlayers[6].freshness = seController.subFitnessValues[0] * 0.1f + 0.5f;
            yourPlayers[7].freshness = seController.subFitnessValues[1] * 0.1f + 0.5f;
        }
    }
