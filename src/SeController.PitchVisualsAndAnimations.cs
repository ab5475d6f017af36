using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
/// <summary>
/// Controls player/ball visuals on the pitch. Contains functions that show pass zones/lines,
/// player location ghosts, locks animation speed to simulation speed and triggers player on-pitch animations. Also contains
/// some code that handles the selection and de-selection of IDs for buttons on the pitch.
/// </summary>

public partial class SeController : MonoBehaviour {

    /// <summary>
    /// Finds the player ghost for the player with the given ID, then sets its local location
    /// to the given end location. Then finds the line renderer that spans between that player and the location, then sets
    /// the points of that line. The texture of the line is scaled to ensure continuity of lines between updates. Finally,
    /// the ghostVisible boolean is set.
    /// </summary>
    /// <param name="shirtID">The ID of the player the ghost is representing.</param>
    /// <param name="endLoc">The location the ghost will be moved to.</param>
    public void ShowPlayerGhost(int shirtID, Vector3 endLoc) {

        // Shirt 1 is the goalkeeper and outfield shirts start at 2, so team arrays are indexed
        // shirtID - 2. The playerGhosts array itself is indexed by shirt ID directly.
        if (playerGhosts[shirtID] != null) {
            
            // Firstly, show the ghost if we need to
            if (!playerGhosts[shirtID].activeSelf) {
                // Each ghost is only activated here. Visibility is tracked per ghost by activeSelf
                // and overall by ghostVisible.
                playerGhosts[shirtID].SetActive(true);
            }

            // Get the player the ghost is representing by checking what team is being controlled
            Vector3 playerLocation;            
            // Only the team this client controls gets ghosts, so isHome picks team1 or team2 for
            // the line's start point.
            if (this.isHome) {
                if (shirtID == 1) {
                    playerLocation = this.team1Keeper.transform.position;
                } else {
                    playerLocation = this.team1Players[shirtID - 2].transform.position;
                }
            } else {
                if (shirtID == 1) {
                    playerLocation = this.team2Keeper.transform.position;
                } else {
                    playerLocation = this.team2Players[shirtID - 2].transform.position;
                }
            }

            // The ghost is a child of the pitch holder, so we only need the position 
            playerGhosts[shirtID].transform.localPosition = endLoc;

            // Now access the ghost's line renderer
            LineRenderer ghostLine = playerGhosts[shirtID].transform.GetChild(1).GetComponent<LineRenderer>();
            // Set the start and end points of the line
            Vector3 start = playerLocation - new Vector3(0f, 0f, 0.2f);
            // The end point is read back from the world position after localPosition is set, so
            // this must come after the move. Both ends are shifted 0.2 along -z so the line sits
            // in front of the pitch surface.
            Vector3 end = playerGhosts[shirtID].transform.position - new Vector3(0f, 0f, 0.2f);
            // Index 0 is the player and index 1 is the ghost. The line renderer is expected to
            // hold exactly these two points.
            ghostLine.SetPosition(0, start);
            ghostLine.SetPosition(1, end);
            // We want to scale the texture based on the distance between the two points so it appears continuous between moves
            float distance = Vector3.Distance(start, end) * 4; // (1 / 0.25f)
            // We only change the local scale of the image
            playerGhostLineMats[shirtID].SetTextureScale("_MainTex", new Vector2(distance, 1));

            // Finally, set the status of the ghost bool
            this.ghostVisible = true;

        }

    }       

    /// <summary>
    /// Clears all player ghosts for the duration of the set visibility state.
    /// </summary>
    public void ClearAllGhosts() {
        // When ghostVisible is false the whole sweep is skipped. HidePlayerGhost only clears that
        // flag once no ghost is still shown.
        if (this.ghostVisible) {
            for (int playerID = 0; playerID < this.playerGhosts.Length; playerID++) {
                if (playerGhosts[playerID] != null) {
                    // Null slots are skipped, including slot 0, since no shirt uses it.
                    HidePlayerGhost(playerID);
                }
            }
            // The flag is cleared even when no ghost was active, so repeated calls are cheap.
            this.ghostVisible = false;
        }
    }    

    /// <summary>
    /// Hides the player ghost for the given player ID.
    /// </summary>
    /// <param name="shirtID">The ID of the player the ghost represents.</param>
    public void HidePlayerGhost(int shirtID) {
        // Check if the ghost is currently visible
        if (playerGhosts[shirtID].activeSelf) {
            // The shared flag stays raised while any other ghost is still visible.
            playerGhosts[shirtID].SetActive(false);
            this.ghostVisible = this.playerGhosts.Any(ghost => ghost != null && ghost.activeSelf);
        }
    }

    /// <summary>
    /// A vision line is a ghost plus an arrowed line from the player to endPos that disappears on
    /// its own after one second. Slots are created lazily and reused by visionID.
    /// </summary>
    public void DrawVisionLine(int visionID, int shirtID, Vector3 endPos) {

        // Check for a vision ghost first
        if (visionGhosts[visionID] == null) {
            // Instantiated with worldPositionStays false under this controller, so endPos acts as
            // a local position.
            visionGhosts[visionID] = GameObject.Instantiate(this.playerPreview, this.transform, false);
            
            // The preview skeleton is frozen in its running pose: Speed is set to 16 and the
            // animator speed to 0.
            Animator skeleAnim = visionGhosts[visionID].transform.GetChild(0).GetComponent<Animator>();
            skeleAnim.SetFloat("Speed", 16);
            skeleAnim.speed = 0f;

            // Each slot gets its own material copy, so scaling the texture for one line leaves the
            // others and arrowedLineMat untouched.
            Material tempLineMat = new Material(this.arrowedLineMat);
            visionGhostLineMats[visionID] = tempLineMat;
            visionGhosts[visionID].transform.GetChild(1).GetComponent<LineRenderer>().sharedMaterial = tempLineMat;

        }

        // Firstly, show the ghost if we need to
        if (!visionGhosts[visionID].activeSelf) {
            visionGhosts[visionID].SetActive(true);
        }

        // Shirt 1 is the keeper and other shirts use index shirtID - 2, as in ShowPlayerGhost.
        Vector3 playerLocation;
        if (this.isHome) {
            if (shirtID == 1) {
                playerLocation = this.team1Keeper.transform.position;
            } else {
                playerLocation = this.team1Players[shirtID - 2].transform.position;
            }
        } else {
            if (shirtID == 1) {
                playerLocation = this.team2Keeper.transform.position;
            } else {
                playerLocation = this.team2Players[shirtID - 2].transform.position;
            }
        }

        // The ghost is a child of the pitch holder, so we only need the position 
        visionGhosts[visionID].transform.localPosition = endPos;

        // Now access the ghost's line renderer
        LineRenderer ghostLine = visionGhosts[visionID].transform.GetChild(1).GetComponent<LineRenderer>();
        // Set the start and end points of the line
        Vector3 start = playerLocation - new Vector3(0f, 0f, 0.2f);
        // The world position is read after localPosition is set, so this order matters.
        Vector3 end = visionGhosts[visionID].transform.position - new Vector3(0f, 0f, 0.2f);
        ghostLine.SetPosition(0, start);
        ghostLine.SetPosition(1, end);
        // We want to scale the texture based on the distance between the two points so it appears continuous between moves
        float distance = Vector3.Distance(start, end) * 4; // (1 / 0.25f)
        // We only change the local scale of the image
        visionGhostLineMats[visionID].SetTextureScale("_MainTex", new Vector2(distance, 1));

        // Every call starts a new one-second hide. Redrawing the same slot within a second still
        // hides it when the earlier timer runs out.
        int ID = visionID;
        StartCoroutine(HideVisionLine(ID));


    }

    /// <summary>
    /// Hides the slot after one second of real time scaled by Time.timeScale. The object is
    /// deactivated but kept for reuse.
    /// </summary>
    public IEnumerator HideVisionLine(int visionID) {
        yield return new WaitForSeconds(1.0f);
        visionGhosts[visionID].SetActive(false);
    }

    /// <summary>
    /// Sets current visibility to true, teleports the pass target zone to the given location, then scales it by the pass radius.
    /// </summary>
    /// <param name="pitchLocation">The location the zone wil be moved to.</param>
    /// <param name="radius">The radius of the pass, used to set scale.</param>
    public void ShowPassTargetZone(v3d pitchLocation, float radius, bool homeTeam, bool temp = false) {

        // The pitch holder is looked up by name on every call, and this throws if no object has
        // that name.
        Transform parent = GameObject.Find("PitchHolder").transform;
        // pLoc holds the unflipped value. v3d's copy semantics are unshown, so it is unclear
        // whether the sign flips below reach it.
        v3d pLoc = pitchLocation;

        // If we're dealing with a real pass, then invert the location based on pitch side
        if (!temp) {

            // Temporary override
            if (!this.IsHome) {
                // Both the real and the temp branch flip x and y for the away side, and the
                // position is later taken from pLoc.
                pitchLocation.vx *= -1;
                pitchLocation.vy *= -1;
            }

            // Only real passes recolour the zone with the passer's team colour. Temp zones keep
            // whatever colour they had before.
            Color passerColour;
            if (homeTeam) {
                passerColour = this.homeColour;
            } else {
                passerColour = this.awayColour;
            }
            Transform colourParentTransform = this.passTargetZone.transform.GetChild(0);
            for (int childIndex = 0; childIndex < colourParentTransform.childCount; childIndex++) {
                Image childImage = colourParentTransform.GetChild(childIndex).GetComponent<Image>();
                // Each child keeps its own alpha, so the faded layers in the prefab stay faded.
                float alpha = childImage.color.a;
                childImage.color = new Color(passerColour.r, passerColour.g, passerColour.b, alpha);
            }

        } else {

            // Temporary override
            if (!this.IsHome) {
                pitchLocation.vx *= -1;
                pitchLocation.vy *= -1;
            }

        }

        // The zone is re-parented to the pitch holder before localPosition is set, so the
        // coordinates are pitch-relative.
        this.passTargetZone.transform.SetParent(parent);

        // 0.93 is passed to pitchToWorld along with the location.
        this.passTargetZone.transform.localPosition = pitchToWorld(pLoc, 0.93f);
        // The size is normalised to a radius of 20, so radius 20 gives scale 1 and radius 10 gives
        // 0.5. A radius of 0 collapses the zone.
        float scaleRatio = radius / 20;
        // z stays at 1 so only the flat footprint is scaled.
        this.passTargetZone.transform.localScale = new Vector3(scaleRatio, scaleRatio, 1);
        this.passTargetVisible = true;

        // Manage visibility of pass zone visuals
        if (temp) {
            // A temp zone hides child 0 (the coloured layer), and a real zone hides child 1.
            // Nothing here sets the other layer back to visible.
            this.passTargetZone.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 0;
        } else {
            this.passTargetZone.transform.GetChild(1).GetComponent<CanvasGroup>().alpha = 0;
        }

    }

    /// <summary>
    /// The pass error becomes the zone radius.
    /// </summary>
    public void ShowTempPassTargetZone(cPlayer.PassInfo passInfo) {
        ShowPassTargetZone(passInfo.passTarget, passInfo.passError, passInfo.isHome, true);
    }

    /// <summary>
    /// Simply sets the current status to false. The progress bar scales out then the pass controller itself will disappear.
    /// </summary>
    public void HidePassTargetZone() {

        // Only the root CanvasGroup alpha is set to 0. The object stays active and the children's
        // alphas are left as they were.
        CanvasGroup pTZ = this.passTargetZone.GetComponent<CanvasGroup>();
        pTZ.alpha = 0f;
        this.passTargetVisible = false;

    }

    /// <summary>
    /// Finds the trail effect for shooting (child of ball), teleports it to the given location, then plays
    /// the effect.
    /// </summary>
    /// <param name="currentLocation"></param>
    public void ShowShotFingerTrail(Vector3 currentLocation) {

        // Does nothing if no trail is assigned.
        if (this.fingerTrail != null) {

            // Push the effect just in front of the camera
            float distFromCam = this.mainCam.transform.position.z + 2f;

            // Play is only called on activation, so repeated calls while dragging don't restart
            // the particles.
            if (!this.fingerTrail.activeSelf) {
                this.fingerTrail.SetActive(true);
                this.fingerTrail.GetComponent<ParticleSystem>().Play();
            }

            // We have already calculated the location where we should be (z-value)
            this.fingerTrail.transform.localPosition = currentLocation;
            // Set after localPosition so x and y come from currentLocation while z is overridden
            // to sit in front of the camera.
            this.fingerTrail.transform.position = new Vector3(this.fingerTrail.transform.position.x, this.fingerTrail.transform.position.y, distFromCam);

        }

    }

    /// <summary>
    /// Stops the trail effect and sets it back to an unactive state.
    /// </summary>
    public void HideShotFingerTrail() {
        // Stopping first lets the existing particles fade. Deactivating straight away would cut
        // them off.
        this.fingerTrail.GetComponent<ParticleSystem>().Stop();
        // HideShotFingerTrail dereferences fingerTrail without the null check that
        // ShowShotFingerTrail has.
        StartCoroutine(DelayTrailHide(this.fingerTrail, 1.0f)); // Hide after one second
    }

    /// <summary>
    /// If the trail is shown again within the wait, it is still deactivated when the wait ends.
    /// </summary>
    private IEnumerator DelayTrailHide(GameObject trailObject, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        trailObject.SetActive(false);
    }

    /// <summary>
    /// Sets the animation speed of all player and the goalkeepers to match the given value. This is used
    /// to lock development speed to the simulation speed to match event rates.
    /// </summary>
    /// <param name="speedWanted"></param>
    public void SetAllPlayerAnimationSpeed(float speedWanted) {

        // The animator lives on child 0 of each player object, and the same layout is assumed
        // throughout this class.
        Animator keeperAnimator = this.team1Keeper.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.speed = speedWanted;
        for (int playerIndex = 0; playerIndex < this.team1Players.Length; playerIndex++) {
            // Empty roster slots are skipped. Both keepers are assumed to be present.
            if (this.team1Players[playerIndex] != null) {
                Animator playerAnimator = this.team1Players[playerIndex].transform.GetChild(0).GetComponent<Animator>();
                playerAnimator.speed = speedWanted;
            }
        }
        keeperAnimator = this.team2Keeper.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.speed = speedWanted;
        for (int playerIndex = 0; playerIndex < this.team2Players.Length; playerIndex++) {
            if (this.team2Players[playerIndex] != null) {
                Animator playerAnimator = this.team2Players[playerIndex].transform.GetChild(0).GetComponent<Animator>();
                playerAnimator.speed = speedWanted;
            }
        }

    }

    /// <summary>
    /// Type 0 shows the shot cross and records the direction. Type 1 shows the pass crosshair and
    /// clears the shot direction. Any other type only moves and shows the target.
    /// </summary>
    public void ShowTargetPoint(Vector3 location, int type = 0, int direction = 0) {

        this.target.transform.localPosition = location;
        switch (type) {
            case 0:
                // Shot cross
                this.target.transform.Find("Cross").GetComponent<SpriteRenderer>().enabled = true;
                this.target.transform.Find("Crosshair").GetComponent<SpriteRenderer>().enabled = false;
                // The direction is stored only for shots, and shotDirectionSet tells later readers
                // whether it is meaningful.
                shotDirectionSet = true;
                shotDirection = direction;
                break;
            case 1:
                // Pass crosshair
                this.target.transform.Find("Cross").GetComponent<SpriteRenderer>().enabled = false;
                this.target.transform.Find("Crosshair").GetComponent<SpriteRenderer>().enabled = true;
                shotDirectionSet = false;
                break;
        }

        // Sprites are set before activation so the target never shows a stale marker.
        if (!this.target.activeSelf) {
            this.target.SetActive(true);
        }

    }


    public void HideTargetPoint() {

        // Both sprites are disabled, so the next Show starts from a clean state.
        this.target.transform.Find("Cross").GetComponent<SpriteRenderer>().enabled = false;
        this.target.transform.Find("Crosshair").GetComponent<SpriteRenderer>().enabled = false;

        if (this.target.activeSelf) {
            this.target.SetActive(false);
        }
   
    }


    /// <summary>
    /// Only the controlled team's rings, picked by isHome, are touched here. Child 1 is
    /// the selectable ring.
    /// </summary>
    public void ShowUsablePlayers(bool allowPlayers, bool allowKeeper) {

        // This only turns rings on, so rings that are already showing stay on.
        GameObject ring;
        var keeperDetails = this.isHome ? this.team1KeeperPlayerDetails : this.team2KeeperPlayerDetails;
        var playerDetails = this.isHome ? this.team1PlayerPlayerDetails : this.team2PlayerPlayerDetails;
        if (allowKeeper) {
            ring = keeperDetails.transform.GetChild(1).gameObject;
            ring.SetActive(true);
        }

        if (allowPlayers) {
            for (int playerIndex = 0; playerIndex < playerDetails.Length; playerIndex++) {
                if (playerDetails[playerIndex] != null) {
                    ring = playerDetails[playerIndex].transform.GetChild(1).gameObject;
                    ring.SetActive(true);
                }
            }
        }

    }

    public void HideUsablePlayers() {

        // The controlled team's keeper and all its outfield rings are hidden unconditionally.
        var keeperDetails = this.isHome ? this.team1KeeperPlayerDetails : this.team2KeeperPlayerDetails;
        var playerDetails = this.isHome ? this.team1PlayerPlayerDetails : this.team2PlayerPlayerDetails;
        GameObject ring = keeperDetails.transform.GetChild(1).gameObject;
        ring.SetActive(false);
        for (int playerIndex = 0; playerIndex < playerDetails.Length; playerIndex++) {
            if (playerDetails[playerIndex] != null) {
                ring = playerDetails[playerIndex].transform.GetChild(1).gameObject;
                ring.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Outfield shirts only. Shirt 1 would give index -1 and throw.
    /// </summary>
    public void SetPlayerHighlight(int playerShirtID, bool state) {

        if (this.isHome) {
            this.team1PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffect").GetComponent<SpriteRenderer>().enabled = state;
            this.team1PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffect").Find("TargetEffectSpikes").GetComponent<SpriteRenderer>().enabled = state;
        } else {
            this.team2PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffect").GetComponent<SpriteRenderer>().enabled = state;
            this.team2PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffect").Find("TargetEffectSpikes").GetComponent<SpriteRenderer>().enabled = state;
        }

    }

    /// <summary>
    /// isHomeTeam means the pressed player is on the local user's side, not the home side. It is
    /// combined with isHome to pick team1 or team2.
    /// </summary>
    public void ShowPlayerPressedVisualFeedback(int playerShirtID, bool isHomeTeam = true) {

        // Changed to team of player so the effect is played for the direct player control
        if (isHomeTeam) {
            if (this.isHome) {
                if (playerShirtID == 1) {
                    this.team1KeeperPlayerDetails.transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                } else {
                    this.team1PlayerPlayerDetails[playerShirtID - 2].transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                }
            } else {
                if (playerShirtID == 1) {
                    this.team2KeeperPlayerDetails.transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                } else {
                    this.team2PlayerPlayerDetails[playerShirtID - 2].transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                }
            }
        } else {
            // The opponent of the local side: team2 when local is home, otherwise team1.
            if (this.isHome) {
                if (playerShirtID == 1) {
                    this.team2KeeperPlayerDetails.transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                } else {
                    this.team2PlayerPlayerDetails[playerShirtID - 2].transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                }
            } else {
                if (playerShirtID == 1) {
                    this.team1KeeperPlayerDetails.transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                } else {
                    this.team1PlayerPlayerDetails[playerShirtID - 2].transform.Find("PlayerCircleCanvas").Find("PassTargetEffect").GetComponent<ParticleSystem>().Play();
                }
            }
        }
        

    }

    /// <summary>
    /// Outfield shirts only, as in SetPlayerHighlight.
    /// </summary>
    public void SetPlayerHighlightOverride(int playerShirtID, bool state) {

        if (this.isHome) {
            this.team1PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffectDashed").GetComponent<SpriteRenderer>().enabled = state;
        } else {
            this.team2PlayerPlayerDetails[playerShirtID - 2].transform.Find("TargetEffectDashed").GetComponent<SpriteRenderer>().enabled = state;
        }

    }

    /// <summary>
    /// teamID 0 is team1 and anything else is team2. A playerID of 0 or less only clears the
    /// previous holder.
    /// </summary>
    public void ShowPlayerInPossession(int playerID, int teamID) {

        // If we are showing a new player, hide the old player first!
        Color playerFeetColor;
        // Child 2 is the possession marker and the FeetCircle under child 0 is the ring. Hidden
        // means alpha 0 and shown means alpha 0.57.
        SpriteRenderer feetCircle = null;
        // The previous holder is cleared first so at most one possession marker is shown.
        if (this.lastInPossession != null) {
            this.lastInPossession.transform.GetChild(2).gameObject.SetActive(false);
            feetCircle = this.lastInPossession.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
            playerFeetColor = feetCircle.color;
            playerFeetColor.a = 0f;
            feetCircle.color = playerFeetColor;
            this.lastInPossession = null;
        }

        // Shirt 1 is the keeper and other shirts use index playerID - 2.
        if (playerID > 0) {
            // Team 1
            if (teamID == 0) {
                if (playerID == 1) {
                    this.team1KeeperPlayerDetails.transform.GetChild(2).gameObject.SetActive(true);
                    feetCircle = this.team1KeeperPlayerDetails.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastInPossession = this.team1KeeperPlayerDetails;
                } else {
                    this.team1PlayerPlayerDetails[playerID - 2].transform.GetChild(2).gameObject.SetActive(true);
                    feetCircle = this.team1PlayerPlayerDetails[playerID - 2].transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastInPossession = this.team1PlayerPlayerDetails[playerID - 2];
                }
            } else {
                // Team 2
                if (playerID == 1) {
                    this.team2KeeperPlayerDetails.transform.GetChild(2).gameObject.SetActive(true);
                    feetCircle = this.team2KeeperPlayerDetails.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastInPossession = this.team2KeeperPlayerDetails;
                } else {
                    this.team2PlayerPlayerDetails[playerID - 2].transform.GetChild(2).gameObject.SetActive(true);
                    feetCircle = this.team2PlayerPlayerDetails[playerID - 2].transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastInPossession = this.team2PlayerPlayerDetails[playerID - 2];
                }
            }

        }

    }

    /// <summary>
    /// This shares the FeetCircle sprite with ShowPlayerInPossession. Clearing a selection also
    /// clears the ring of a possession holder on the same player.
    /// </summary>
    public void ShowPlayerSelectedCircle(int playerID, int teamID) {

        Color playerFeetColor;
        SpriteRenderer feetCircle = null;

        // If we are showing a new player, hide the old player first!
        if (this.lastHighlightedPlayer != null) {

            feetCircle = this.lastHighlightedPlayer.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
            playerFeetColor = feetCircle.color;
            playerFeetColor.a = 0f;
            feetCircle.color = playerFeetColor;
            this.lastHighlightedPlayer = null;

        }

        // Only the ring alpha is set here. The possession marker in child 2 is left alone.
        if (playerID > 0) {
            // Team 1
            if (teamID == 0) {
                if (playerID == 1) {
                    feetCircle = this.team1KeeperPlayerDetails.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastHighlightedPlayer = this.team1KeeperPlayerDetails;
                } else {
                    feetCircle = this.team1PlayerPlayerDetails[playerID - 2].transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastHighlightedPlayer = this.team1PlayerPlayerDetails[playerID - 2];
                }
            } else {
                // Team 2
                if (playerID == 1) {
                    feetCircle = this.team2KeeperPlayerDetails.transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastHighlightedPlayer = this.team2KeeperPlayerDetails;
                } else {
                    feetCircle = this.team2PlayerPlayerDetails[playerID - 2].transform.GetChild(0).Find("FeetCircle").GetComponent<SpriteRenderer>();
                    playerFeetColor = feetCircle.color;
                    playerFeetColor.a = 0.57f;
                    feetCircle.color = playerFeetColor;
                    this.lastHighlightedPlayer = this.team2PlayerPlayerDetails[playerID - 2];
                }
            }

        }

    }

    /// <summary>
    /// The trigger is picked from where the ball will be at the next state time, taken from the
    /// match timing.
    /// </summary>
    public void MakePlayerDive(cPlayer player, bool wrong = false) {

        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();

        // nextStateTime - time gives the time left until the next state.
        v3d ballLocation = sm.match.ball.getPosition(sm.match.nextStateTime - sm.match.time);

        // Ball height thresholds for the different dive animations
        float midBallThreshold = 0.8f;
        // Above 2 the keeper jumps and misses, above 0.8 is an aerial save, and otherwise a
        // mid-height save.
        float aerialBallThreshold = 2f;
        // Our keeper is always on the left (L) of the pitch but if they are dving to the wrong side, we need the opposite animation
        bool diveDirection = player.getPosition(0.0f).vy < ballLocation.vy;
        if (player.getPosition(0.0f).vx < 0) { // If this player is from the away team, the direction will be inverted
            diveDirection = player.getPosition(0.0f).vy > ballLocation.vy;
        }

        if (diveDirection) { // Ball is to our left
            // A wrong dive reaches toward the side opposite the ball.
            if (wrong) { // We need to reach right
                keeperAnimator.SetTrigger("SaveMissRight");
                keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.LEFT;
            } else {
                if (ballLocation.vz > aerialBallThreshold) {
                    keeperAnimator.SetTrigger("JumpMiss");
                } else if (ballLocation.vz > midBallThreshold) {
                    keeperAnimator.SetTrigger("SaveAerialLeft");
                } else {
                    keeperAnimator.SetTrigger("SaveMidLeft");
                }
                // Half the time one hand is used and half the time both.
                if (this.globalRand.NextDouble() > 0.5) {
                    keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.LEFT;
                } else {
                    keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.BOTH;
                }
                
            }
        } else { // Ball is to our right
            if (wrong) { // We need to reach left
                keeperAnimator.SetTrigger("SaveMissLeft");
                keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.RIGHT;
            } else {
                if (ballLocation.vz > aerialBallThreshold) {
                    keeperAnimator.SetTrigger("JumpMiss");
                } else if (ballLocation.vz > midBallThreshold) {
                    keeperAnimator.SetTrigger("SaveAerialRight");
                } else {
                    keeperAnimator.SetTrigger("SaveMidRight");
                }
                if (this.globalRand.NextDouble() > 0.5) {
                    keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.RIGHT;
                } else {
                    keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.BOTH;
                }
            }
        }

        // Make sure not to finish the dive too soon!
        this.keeperDiving = true;
        // keeperDiving stays true for three seconds, then the lock angles are reset.
        StartCoroutine(DivingFinished());
    }   
    
    /// <summary>
    /// A throw or dropkick is picked with equal odds for the keeper of the team in play.
    /// </summary>
    public void PerformDropkick() {

        // Randomly pick one
        string animToUse = "UnderarmThrow";
        if (this.globalRand.NextDouble() > 0.5) {
            animToUse = "Dropkick";
        }

        if (this.sm.match.teamInPlay == "home") {
            team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetTrigger(animToUse);
        } else {
            team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetTrigger(animToUse);
        }

        // Releases the ball hold so the keeper's arms are free for the throw.
        if (this.lastPlayerHoldingBall != null) {
            this.lastPlayerHoldingBall.SetBool("HoldBall", false);
            this.lastPlayerHoldingBall = null;
            this.throwingBall = true;
        }

    }

    private IEnumerator DivingFinished() {
        yield return new WaitForSeconds(3.0f);
        this.keeperDiving = false;
        this.keeper1LockAngle = 0f;
        this.keeper2LockAngle = 0f;
    }

    /// <summary>
    /// The catch is picked by ball height: above 2 is JumpMiss, above 0.9 CatchHigh, above 0.2
    /// ChestCatch, and otherwise LowScoop. The high parameter isn't read.
    /// </summary>
    public void MakePlayerCatch(cPlayer player, bool high = false) {

        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();

        v3d ballLocation = sm.match.ball.getPosition(sm.match.nextStateTime - sm.match.time);

        // Ball height thresholds for the different catch animations
        float eyeLevelBallHeight = 2f;
        float chestLevelBallThreshold = 0.9f;
        float feetLevelBallThreshold = 0.2f;
        keeperAnimator.GetComponent<IKControl>().handToUse = IKControl.SavingHand.BOTH;

        if (ballLocation.vz > eyeLevelBallHeight) {
            keeperAnimator.SetTrigger("JumpMiss");
        } else if (ballLocation.vz > chestLevelBallThreshold) {
            keeperAnimator.SetTrigger("CatchHigh");
        } else if (ballLocation.vz > feetLevelBallThreshold) {
            keeperAnimator.SetTrigger("ChestCatch");
        } else {
            keeperAnimator.SetTrigger("LowScoop");
        }


    }

    public void MakePlayerStrafe(cPlayer player) {
        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.SetTrigger("Strafe");
    }

    public void MakePlayerRoll(cPlayer player) {
        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.SetTrigger("Tackled");
    }

    public void MakePlayerSpawn(cPlayer player) {
        Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        // Next(70,130) returns 70 to 129, so the speed ranges from 0.70 to 1.29.
        float spawnSpeed = this.globalRand.Next(70, 130) / 100f;
        playerAnimator.SetFloat("SpawnSpeed", spawnSpeed);
        playerAnimator.SetTrigger("Spawn");
    }

    public void MakePlayerPrepareToShoot(cPlayer player) {
        Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        playerAnimator.SetBool("SetUpToShoot", true);
    }

    public void MakePlayerCelebrate(cPlayer player, bool repeat = false) {
        Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        StartCoroutine(RandomiseCelebration(playerAnimator, repeat));
    }

    public void StopCelebrating(cPlayer player) {
        Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        // ResetTrigger clears a Celebrate trigger that may still be queued, so the player doesn't
        // start celebrating again after the reset.
        playerAnimator.SetTrigger("ResetCelebrate");
        playerAnimator.ResetTrigger("Celebrate");
    }

    public void MakePlayerDribble(cPlayer player) {
        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.SetTrigger("Dribble");
    }

    public void MakePlayerSlideTackle(cPlayer player) {
        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.SetTrigger("Tackle");
    }

    public void MakePlayerShoot(cPlayer player) {

        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();

    }

    public void MakePlayerPass(cPlayer player) {

        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        // Power 0 is a pass and 0.5 is a lob, both using the same Kick trigger.
        keeperAnimator.SetFloat("Power", 0f);
        keeperAnimator.SetTrigger("Kick");

    }

    public void MakePlayerLob(cPlayer player) {

        Animator keeperAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
        keeperAnimator.SetFloat("Power", 0.5f);
        keeperAnimator.SetTrigger("Kick");

    }

    public void PlayTackleResultAnimation(cPlayer homePlayer, cPlayer awayPlayer, bool homeWins, bool homeOnBall) {

       Animator playerAnimator = homePlayer.currentObject.transform.GetChild(0).GetComponent<Animator>();
        Animator opponentAnimator = awayPlayer.currentObject.transform.GetChild(0).GetComponent<Animator>();

        // Pass the message onto the state machine director
        cVisualAbility homePlayerVA = new cVisualAbility();
        cVisualAbility awayPlayerVA = new cVisualAbility();
        if (homeWins) {
            playerAnimator.SetTrigger("WinTackle");
            opponentAnimator.SetTrigger("LoseTackle");
            // Ability 200 is the winner and 201 is the loser. They are queued on the current state
            // for the visuals system.
            homePlayerVA.abilityID = 200;
            awayPlayerVA.abilityID = 201;
        } else {
            playerAnimator.SetTrigger("LoseTackle");
            opponentAnimator.SetTrigger("WinTackle");
            homePlayerVA.abilityID = 201;
            awayPlayerVA.abilityID = 200;
        }

        // Set up the visual ability data
        homePlayerVA.time = this.match.time;
        homePlayerVA.homeAway = homePlayer.team.homeAway;
        // playerNum starts at 1 for the keeper, as with shirt IDs.
        homePlayerVA.playerIndex = homePlayer.playerNum; // This starts at 1 for goalkeepers...
        homePlayerVA.otherPlayers = new int[0];
        awayPlayerVA.time = this.match.time;
        awayPlayerVA.homeAway = awayPlayer.team.homeAway;
        awayPlayerVA.playerIndex = awayPlayer.playerNum; // This starts at 1 for goalkeepers...
        awayPlayerVA.otherPlayers = new int[0];
        this.sm.match.currentState.visuals.Add(homePlayerVA);
        this.sm.match.currentState.visuals.Add(awayPlayerVA);

    }

    /// <summary>
    /// Players the celebration animation on the player, but delays it by a random amount
    /// to ensure some animations are not in sync.
    /// </summary>
    /// <param name="playerAnimator"></param>
    /// <returns></returns>
    IEnumerator RandomiseCelebration(Animator playerAnimator, bool repeat = false) {

        // The delay is 0 to 1.98 seconds in steps of 0.02, so players don't celebrate in sync.
        float randomAnimationDelay = this.globalRand.Next(0, 100) / 50f;
        yield return new WaitForSeconds(randomAnimationDelay);

        // Speed ranges from 0.70 to 1.29.
        float randomAnimationSpeed = this.globalRand.Next(70, 130) / 100f;
        playerAnimator.SetFloat("CelebrateSpeed", randomAnimationSpeed);
        if (repeat) {
            playerAnimator.SetBool("CelebrateRepeat", true);
        } else {
            playerAnimator.SetTrigger("Celebrate");
        }

    }

    /// <summary>
    /// Looks through all players from both teams and pauses their animations.
    /// It also checks who is on the ball currently and triggers a stationary
    /// animation so they aren't just stood there if frozen.
    /// </summary>
    public void MakeAllPlayersPauseMotion() {

        string[] teamKeys = new string[] { "home", "away" };
        foreach (string teamKey in teamKeys) {

            cTeam team = this.sm.match.teams[teamKey];
            foreach (KeyValuePair<int, cPlayer> keyValue in team.playerCache) {

                cPlayer player = keyValue.Value;
                Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
                // A speed of 0.01 rather than 0 keeps the animators nearly frozen while
                // transitions can still creep forward.
                playerAnimator.speed = 0.01f;
                // The defending keeper gets ReadyToSave. If it was earlier flagged as the penalty
                // taker, the goalkeeper flag is restored.
                if (keyValue.Value.teamPos == 1 && this.sm.match.teamInPlay != keyValue.Value.team.homeAway) {
                    // Restore the goalkeeper state if this keeper was taking a penalty
                    if (this.keeperTakingPen && !playerAnimator.GetBool("IsGoalkeeper")) {
                        playerAnimator.SetBool("IsGoalkeeper", true);
                        this.keeperTakingPen = false;
                    }
                    playerAnimator.SetBool("ReadyToSave", true);
                } else if (keyValue.Value.teamPos == this.sm.match.playerOnBall && this.sm.match.teamInPlay == keyValue.Value.team.homeAway) {
                    // A keeper on the ball in play drops the goalkeeper flag so its shoot setup
                    // plays. keeperTakingPen records this so it can be restored.
                    if (keyValue.Value.teamPos == 1 && playerAnimator.GetBool("IsGoalkeeper")) {
                        playerAnimator.SetBool("IsGoalkeeper", false);
                        this.keeperTakingPen = true;
                    }
                    playerAnimator.SetBool("SetUpToShoot", true);
                }

            }

        }

        this.rotateBall = false;
        this.pauseMovementVisuals = true;

    }

    public void MakeAllPlayersResumeMotion() {

        string[] teamKeys = new string[] { "home", "away" };
        foreach (string teamKey in teamKeys) {

            cTeam team = this.sm.match.teams[teamKey];
            foreach (KeyValuePair<int, cPlayer> keyValue in team.playerCache) {

                cPlayer player = keyValue.Value;
                Animator playerAnimator = player.currentObject.transform.GetChild(0).GetComponent<Animator>();
                // All speeds go back to 1, overriding any speed set by SetAllPlayerAnimationSpeed.
                playerAnimator.speed = 1;
                // Every teamPos 1 is treated as a keeper, on both teams.
                if (keyValue.Value.teamPos == 1) {
                    playerAnimator.SetBool("ReadyToSave", false);
                    // Set the wiggle layer off to start untill we make a save
                    playerAnimator.SetLayerWeight(5, 0.5f);
                } else if (keyValue.Value.teamPos == this.sm.match.playerOnBall && this.sm.match.teamInPlay == teamKey) {
                    // There will only be one ball holder at each state (on forward step) so no issues. But... back will be an auto reset cycle!
                    playerAnimator.SetBool("SetUpToShoot", false);
                }

            }

        }

        // Players are unlocked after a delay.
        StartCoroutine(UnlockPlayerAfterDelay());
        this.rotateBall = true;
        this.pauseMovementVisuals = false;

    }
}
