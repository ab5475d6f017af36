/*
 * Shows a penalty shootout as two rows of five coloured blobs. UpdateScores receives every kick
 * result in order and splits the current block of ten into home and away lists by kick parity and
 * by which side kicked first. It then sets needsUpdating, so the next Update recolours the blobs.
 * Blobs go back to grey when a new block of ten kicks begins. After exactly ten kicks with level
 * goals, sudden death is sent to SeController half a second later. The other methods read back
 * totals, the last kick and whether any penalties were taken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchPenaltiesBars : MonoBehaviour
    {

        /// <summary>
        /// Filled in Start with the Pen1–Pen5 images of each side; index i is that side's i-th kick
        /// within the current block.
        /// </summary>
        public List<Image> homeBlobs = new List<Image>();
        public List<Image> awayBlobs = new List<Image>();

        /// <summary>
        /// Hold only the kicks of the current block of ten, rebuilt on every UpdateScores call.
        /// </summary>
        public List<bool> homeScores = new List<bool>();
        public List<bool> awayScores = new List<bool>();

        /// <summary>
        /// The full, unsplit list of kicks; TeamHasWonPenalties and GetLastShotResult read from it.
        /// </summary>
        List<bool> lastScores = new List<bool>();

        /// <summary>
        /// Guards StartSuddenDeath, so the sudden-death action is sent only once.
        /// </summary>
        public bool isSuddenDeath = false;

        public int coinFlipWinner = -1;
        public bool needsUpdating = false;

        private bool homeTakingFirst = false;

        public Color blobGreyColour;
        public Color blobMissColour;
        public Color blobScoredColour;

        private const int TOTAL_BLOBS = 5;

        private bool goalPopupShown = false;

        /// <summary>
        /// UpdateScores sets the backing field back to false on every new result.
        /// </summary>
        public bool GoalPopupShown
        {
            get
            {
                return goalPopupShown;
            }
            set
            {
                goalPopupShown = true;
            }
        }

        void Start()
        {

            Transform homePenalties = transform.Find("HomePensScore");
            Transform awayPenalties = transform.Find("AwayPensScore");

            for (int i = 0; i < TOTAL_BLOBS; i++)
            {
                // Children are looked up as Pen1 to Pen5; a missing child would throw here, before
                // ResetBlobsToGrey runs.
                homeBlobs.Add(homePenalties.Find("Pen" + (i + 1)).GetComponent<Image>());
                awayBlobs.Add(awayPenalties.Find("Pen" + (i + 1)).GetComponent<Image>());
            }
            ResetBlobsToGrey();


        }

        void Update()
        {
            // Colours are set in one frame after each UpdateScores call, not every frame.
            if (needsUpdating)
            {
                // Only blobs that have a result are recoloured; the rest keep their current
                // colour, which is grey after a reset.
                for (int i = 0; i < homeScores.Count; i++)
                {
                    if (homeScores[i])
                    {
                        homeBlobs[i].color = blobScoredColour;
                    }
                    else
                    {
                        homeBlobs[i].color = blobMissColour;
                    }
                }

                for (int i = 0; i < awayScores.Count; i++)
                {
                    if (awayScores[i])
                    {
                        awayBlobs[i].color = blobScoredColour;
                    }
                    else
                    {
                        awayBlobs[i].color = blobMissColour;
                    }

                }
                needsUpdating = false;
            }
        }

        public void UpdateScores(List<bool> scores, bool homeTakingFirstPenalty)
        {
            homeTakingFirst = homeTakingFirstPenalty;
            // Stores the caller's list itself, not a copy.
            lastScores = scores;

            this.homeScores = new List<bool>();
            this.awayScores = new List<bool>();

            bool hasBeenReset = false;

            int start = 0;


            // Kicks 11 to 20 are drawn from index 10. Grey is reset only when the count is exactly
            // 11, that is on the first kick of the second block.
            if (scores.Count > 10)
            {
                start = 10;
                hasBeenReset = true;
                if (scores.Count == 11)
                {
                    ResetBlobsToGrey();
                }
            }
            // From kick 21 on, each further block of ten kicks is shown from a fresh set of
            // blobs.
            if (scores.Count > 20)
            {
                // For example, 23 kicks give (22 / 10) * 10 = 20, so kicks 21 to 23 fill the
                // blobs. The count % 10 == 1 check greys the blobs again at 21, 31 and so on.
                start = ((scores.Count - 1) / 10) * 10;
                if (scores.Count % 10 == 1)
                {
                    ResetBlobsToGrey();
                }
            }

            // Even indices belong to the side that kicks first. For example, with home first and
            // kicks [goal, miss, goal], home gets [goal, goal] and away gets [miss].
            for (int i = start; i < scores.Count; i++)
            {
                if (i % 2 == 0)
                {
                    // if even number it's the first team penalty ie home.

                    if (homeTakingFirstPenalty)
                    {
                        homeScores.Add(scores[i]);
                    }
                    else
                    {
                        awayScores.Add(scores[i]);
                    }

                }
                else
                {
                    if (homeTakingFirstPenalty)
                    {
                        awayScores.Add(scores[i]);
                    }
                    else
                    {
                        homeScores.Add(scores[i]);
                    }

                }
            }

            // Only checked at exactly ten kicks. Level goals, for example 3–3, schedule sudden
            // death after half a second.
            if (!hasBeenReset && scores.Count == 10 && !TeamHasWonPenalties())
            {
                Invoke(nameof(StartSuddenDeath), 0.5f);
            }

            // Recolouring is left to Update, so the blobs change on the next frame.
            needsUpdating = true;
            goalPopupShown = false;
        }

        private void StartSuddenDeath()
        {
            if (!isSuddenDeath)
            {
                isSuddenDeath = true;
                GameObject.Find("PitchHolder").GetComponent<SeController>().doOtherActions("m-sudden-death", string.Empty);
            }
        }

        /// <summary>
        /// Counts goals scored per side (even and odd indices).
        /// </summary>
        private bool TeamHasWonPenalties()
        {
            // Index 0 counts the side that kicked first, not always home. Over the full list, any
            // difference such as 4–3 returns true.
            int[] homeAwayScore = new int[2];

            for (int i = 0; i < lastScores.Count; i++)
            {
                if (lastScores[i])
                {
                    homeAwayScore[i % 2]++;
                }
            }

            if (homeAwayScore[0] != homeAwayScore[1])
            {
                return true;
            }

            return false;
        }

        private void ResetBlobsToGrey()
        {
            for (int i = 0; i < TOTAL_BLOBS; i++)
            {
                homeBlobs[i].color = blobGreyColour;
                awayBlobs[i].color = blobGreyColour;
            }
        }

        /// <summary>
        /// True as soon as either current-block list has an entry.
        /// </summary>
        public bool WentToPenalties()
        {
            if (homeScores.Count > 0)
            {
                return true;
            }
            if (awayScores.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts only the current block's lists, so after kick 10 the totals start again from the
        /// second block.
        /// </summary>
        public int[] GetHomeAndAwayScore()
        {
            int[] retVal = new int[2];

            int home = 0;
            for (int i = 0; i < homeScores.Count; i++)
            {
                if (homeScores[i])
                {
                    home++;
                }
            }

            int away = 0;
            for (int i = 0; i < awayScores.Count; i++)
            {
                if (awayScores[i])
                {
                    away++;
                }
            }
            retVal[0] = home;
            retVal[1] = away;
            return retVal;
        }

        /// <summary>
        /// Returns the results of the latest penalty, index 0 is whether or not it was a goal, index 1 is if it was home or away.
        /// </summary>
        /// <returns></returns>
        public bool[] GetLastShotResult()
        {
            bool isGoal = false;
            bool home = false;

            // With no kicks, isGoal stays false.
            if (lastScores.Count > 0)
            {
                isGoal = lastScores[lastScores.Count - 1];
            }

            // The last index's parity picks the kicker: an even index is the side that went first.
            // With an empty list, (-1) % 2 is -1 in C#, so the else branch runs.
            if ((lastScores.Count - 1) % 2 == 0)
            {
                if (homeTakingFirst)
                {
                    home = true;
                }
                else
                {
                    home = false;
                }
            }
            else
            {
                if (homeTakingFirst)
                {
                    home = false;
                }
                else
                {
                    home = true;
                }
            }
            return new bool[] { isGoal, home };
        }

    }
