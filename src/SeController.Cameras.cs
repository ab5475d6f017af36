/*
 * Handles camera switching for the match view and the effects that go with it. Each switch method
 * first calls ToggleToCamera, which disables all four cameras and their raycasters, enables one
 * and records it in currentCam. The switch method then places the chosen rig at the ball, turns
 * its gimble toward a goal target and shows or hides the 3D shoot, keeper and replay UI.
 * DisableEverythingForAWhile is a coroutine that polls match state until the camera event ends,
 * then returns to the default camera and clears the shot flags and ball trails. The rest are
 * accessors, shooting-eligibility and coin-toss checks, and debug markers for goal and
 * penalty-area geometry placed through pitchToWorld.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class SeController : MonoBehaviour {

	/// <summary>
	/// DEFAULT selects mainCam; the other three select the shooting, goalkeeper and replay cameras
	/// in ToggleToCamera.
	/// </summary>
	public enum CameraMode{DEFAULT, SHOOT, GOALKEEPER, REPLAY}

	/// <summary>
	/// ToggleToCamera runs first, so the shooting camera is active before its rig is placed. The
	/// rig is then moved to the ball and its gimble turned toward 3DPitch/GoalTarget. Finally the
	/// shot timer is started with 2.5 s and the power bar is reset.
	/// </summary>
	private void 			SwitchToShootingCamera()
	{
		ToggleToCamera(CameraMode.SHOOT);
		AdjustPlayerScales(0.65f);
		SetMoscowSnowSpeed(0.1f);
		var crowdScript = FindObjectOfType<CrowdUVAnimator>();
		if(crowdScript != null)
			crowdScript.SetCrowdPaused(true);
		GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Play();
		GameObject cameraParent = GameObject.Find("ShootingCamera");
		// World position is set to the ball first, then a y offset of -0.016 is added in local
		// space on top of it.
		cameraParent.transform.position = ballObj.transform.position;
		cameraParent.transform.localPosition += new Vector3(0, -0.016f, 0);
		shootingCam.transform.localPosition = GameObject.Find("ShootingCamera/Gimble/CamTarget").transform.localPosition;
		smoothCamVelocity = new Vector3(0,0,0);
		GameObject.Find("ShootingCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
		Vector3 targetDir = GameObject.Find("3DPitch/GoalTarget").transform.forward;
		Vector3 forward = (GameObject.Find("3DPitch/GoalTarget").transform.position - cameraParent.transform.position).normalized;
		
		// Vector2.Angle uses only x and y and returns an unsigned value from 0 to 180. When the
		// cross product's z is positive, the block below turns it into its negative: 30 becomes
		// 330, then -30. The yaw therefore ends up signed in (-180, 180], with 0 and 180 left
		// unchanged.
		float angle = Vector2.Angle(targetDir, forward);
		if (Vector3.Cross(targetDir, forward).z > 0)
		{
			angle = 360 - angle;
			if(angle > 180)
				angle -= 360;
		}
		Transform gimbleTransform = GameObject.Find("ShootingCamera/Gimble").transform;
		// Only the gimble's y rotation changes; x and z keep their current values.
		gimbleTransform.localEulerAngles = new Vector3 (gimbleTransform.localEulerAngles.x, angle, gimbleTransform.localEulerAngles.z);

		shootUI3D.SetActive(true);
		shootUI3D.transform.Find("ShotTimerCircle").GetComponent<PauseTimerController>().StartTimer(true, isHome, 2.5f);
		shootUI3D.transform.Find("ShotPowerBar").GetComponent<ShotPowerBar>().ResetBar();
		// Keeper and replay UI are hidden so only the shoot UI is visible on this camera.
		keeperUI3D.SetActive(false);
		replayUI.SetActive(false);

		replayOverlayShown = false;

		cPlayer shooter = sm.match.teams[GetTeamTypeString(isHome)].players[GetPlayerOnBall()];
		GameObject.Find("MatchCanvas/3DShootUI/ShotPowerBar/ShootingAttrBox").SetActive(true);
		// The speed readout is reset to "-" and hidden with alpha 0 on every switch.
		GameObject.Find("MatchCanvas/3DShootUI/BallSpeedIndicator/SpeedText").GetComponent<Text>().text = "-";
		GameObject.Find("MatchCanvas/3DShootUI/BallSpeedIndicator").GetComponent<CanvasGroup>().alpha = 0.0f;
		GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().RedrawPlayerAbilities();

		// The Reset bool is set to true here and nothing in this method clears it.
		shootingCam.GetComponent<Animator>().SetBool("Reset", true);
	}

	/// <summary>
	/// Follows the shooting switch for the goalkeeper rig, with three differences. The rig is not
	/// moved to the ball, the trail restarts through a coroutine, and the aim uses a direction from
	/// the ball to the gimble.
	/// </summary>
	private void 			SwitchToGoalkeeperCamera()
	{
		ToggleToCamera(CameraMode.GOALKEEPER);
		AdjustPlayerScales(0.65f);
		SetMoscowSnowSpeed(0.1f);
		var crowdScript = FindObjectOfType<CrowdUVAnimator>();
		if(crowdScript != null)
			crowdScript.SetCrowdPaused(true);
		// The trail is stopped now and played again 0.2 s later by ShowGoalkeeperBallTrail.
		StartCoroutine(ShowGoalkeeperBallTrail());
		GameObject cameraParent = GameObject.Find("GoalkeeperCamera");
		GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
		// The goal target's forward is negated and the direction runs from the ball to the gimble,
		// the reverse of the shooting case, before the same sign rule is applied.
		Vector3 targetDir = GameObject.Find("3DPitch/GoalTarget").transform.forward * -1;
		Vector3 forward = (cameraParent.transform.Find("Gimble").transform.position - ballSmallPos).normalized;
		
		float angle = Vector2.Angle(targetDir, forward);
		if (Vector3.Cross(targetDir, forward).z > 0)
		{
			angle = 360 - angle;
			if(angle > 180)
				angle -= 360;
		}
		Transform gimbleTransform = GameObject.Find("GoalkeeperCamera/Gimble").transform;
		gimbleTransform.localEulerAngles = new Vector3 (gimbleTransform.localEulerAngles.x, angle, gimbleTransform.localEulerAngles.z);

		keeperUI3D.SetActive(true);
		keeperUI3D.transform.Find("KeeperTimerCircle").GetComponent<PauseTimerController>().StartTimer(true, isHome, 2.5f);
		keeperUI3D.transform.Find("KeeperPowerBar").GetComponent<ShotPowerBar>().ResetBar();
		shootUI3D.SetActive(false);
		replayUI.SetActive(false);

		replayOverlayShown = false;
		goalkeeperCam.GetComponent<Animator>().SetBool("Reset", true);
	}

	/// <summary>
	/// Waits 0.2 s between Stop and Play on the goalkeeper rig's trail.
	/// </summary>
	private IEnumerator 	ShowGoalkeeperBallTrail()
	{
		GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(0.2f);
		GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Play();
	}

	public class CardData {
		public string cardName;
	}

	/// <summary>
	/// The three replay progress flags are cleared before anything else. Unlike the other two
	/// switches, this one leaves snow speed and crowd animation unchanged.
	/// </summary>
	private void 			SwitchToReplayCamera()
	{
		replayTrailStarted = false;
		replayShotPlayed = false;
		replayGoalHappened = false;

		ToggleToCamera(CameraMode.REPLAY);
		AdjustPlayerScales(0.65f);
		GameObject.Find("ReplayCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
		GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
		// The gimble itself is moved to the ball, and its yaw is computed against GoalTargetFar
		// with the same sign rule as the shooting camera.
		GameObject.Find("ReplayCamera/Gimble").transform.position = ballObj.transform.position;
		replayCamVelocity = new Vector3();
		Transform gimbleTransform = GameObject.Find("ReplayCamera/Gimble").transform;
		Vector3 targetDir = GameObject.Find("3DPitch/GoalTargetFar").transform.forward;
		Vector3 forward = (GameObject.Find("3DPitch/GoalTargetFar").transform.position - gimbleTransform.position).normalized;
		
		float angle = Vector2.Angle(targetDir, forward);
		if (Vector3.Cross(targetDir, forward).z > 0)
		{
			angle = 360 - angle;
			if(angle > 180)
				angle -= 360;
		}

		gimbleTransform.localEulerAngles = new Vector3 (gimbleTransform.localEulerAngles.x, angle, gimbleTransform.localEulerAngles.z);

		// Rotation delta and replayCamVelocity are both zeroed on each entry to the replay camera.
		replayCamRotationDelta = 0.0f;

		replayCam.GetComponent<Animator>().SetTrigger("StartMoving");

		//stop all celebrations
		foreach (KeyValuePair<string, cTeam>  eachTeam in match.teams) {
			foreach (KeyValuePair<int, cPlayer>  idAndPlayer in eachTeam.Value.players) {
				cPlayer tempPlayer = idAndPlayer.Value;
				// Null player entries in either team are skipped.
				if (tempPlayer != null)
					StopCelebrating (tempPlayer);
			}
		}

		shootUI3D.SetActive(false);
		keeperUI3D.SetActive(false);
	}

	/// <summary>
	/// Every camera and its raycaster is disabled first, so only the selected camera is enabled
	/// after this call. Any unlisted mode falls back to mainCam.
	/// </summary>
	private void 			ToggleToCamera(CameraMode camMode)
	{
		mainCam.enabled = false;
		mainCam.GetComponent<Physics2DRaycaster>().enabled = false;
		shootingCam.enabled = false;
		shootingCam.GetComponent<PhysicsRaycaster>().enabled = false;
		goalkeeperCam.enabled = false;
		goalkeeperCam.GetComponent<PhysicsRaycaster>().enabled = false;
		replayCam.enabled = false;
		replayCam.GetComponent<PhysicsRaycaster>().enabled = false;

		Camera newCam = null;
		switch(camMode)
		{
		case CameraMode.DEFAULT:
			newCam = mainCam;
			break;
		case CameraMode.SHOOT:
			newCam = shootingCam;
			break;
		case CameraMode.GOALKEEPER:
			newCam = goalkeeperCam;
			break;
		case CameraMode.REPLAY:
			newCam = replayCam;
			break;
		default:
			newCam = mainCam;
			break;
		}
			
		// Both canvases' GraphicRaycasters are turned off now and back on 0.1 s later by
		// ReEnableRaycaster, so UI clicks are ignored during that window.
		GameObject.Find("MatchCanvas").GetComponent<GraphicRaycaster>().enabled = false;
		GameObject.Find("GeneralCanvas").GetComponent<GraphicRaycaster>().enabled = false;
		StartCoroutine(ReEnableRaycaster());
		newCam.enabled = true;
		// mainCam uses a Physics2DRaycaster while the other three use PhysicsRaycaster. The 3D one
		// is enabled when the new camera has it, otherwise the 2D one.
		if(newCam.GetComponent<PhysicsRaycaster>() != null)
		{
			newCam.GetComponent<PhysicsRaycaster>().enabled = true;
		}
		else
		{
			newCam.GetComponent<Physics2DRaycaster>().enabled = true;
		}

		currentCam = newCam;
	}

	private IEnumerator 	ReEnableRaycaster()
	{
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("MatchCanvas").GetComponent<GraphicRaycaster>().enabled = true;
		GameObject.Find("GeneralCanvas").GetComponent<GraphicRaycaster>().enabled = true;
	}

	/// <summary>
	/// Only stores the mode in requestedCameraMode; no camera is switched here. Spectators always
	/// get DEFAULT whatever they request.
	/// </summary>
	public void RequestCameraChange(CameraMode reqMode)
	{
		if(IsSpectator)
			reqMode = CameraMode.DEFAULT;
		requestedCameraMode = reqMode;
	}
		
	public Camera GetShootingCamera()
	{
		return shootingCam;
	}

	public Camera GetGoalkeeperCamera()
	{
		return goalkeeperCam;
	}
		
	/// <summary>
	/// Checks the shooting camera alone, so it is false while the goalkeeper or replay camera is
	/// active.
	/// </summary>
	public bool PitchCameraInUse()
	{
		return shootingCam.enabled;
	}

	public Camera GetMainCamera()
	{
		return mainCam;
	}

	public bool ShootOnScreenPhase()
	{
		return shootingMeterController.IsOnScreen();
	}

	/// <summary>
	/// True whenever neither the shooting nor the goalkeeper camera is enabled, which includes
	/// while the replay camera is active.
	/// </summary>
	public bool isOrthoView()
	{
		return (shootingCam.enabled == false && goalkeeperCam.enabled == false);
	}

	/// <summary>
	/// Home side gets KeeperSprite1, away side KeeperSprite2.
	/// </summary>
	public string GetYourKeeperModelName()
	{
		if(isHome)
			return "KeeperSprite1";
		else
			return "KeeperSprite2";
	}

	/// <summary>
	/// Colour defaults to yellow (1,1,0) when built with a point only.
	/// </summary>
	private class pitchDebugPoint {
		public v3d point;
		public Color color = new Color(1, 1, 0);
		public pitchDebugPoint(v3d p)
		{ 
			point = p; 
		}
		public pitchDebugPoint(v3d p, Color c)
		{ 
			point = p; 
			color = c;
		}
	}

	/// <summary>
	/// Height scale is 0.93 plus a term from the point's vz. With vz 0 it stays 0.93; with vz equal
	/// to matchHeightScale it becomes 0.93 + 0.15 = 1.08.
	/// </summary>
	private void 		DrawDebugPoint(pitchDebugPoint pitchDebugPoint)
	{
		float elev = 0.93f;
		float pitchHeightScale = elev + ( pitchDebugPoint.point.vz * 0.15f / matchHeightScale );
		Vector3 point = pitchToWorld(pitchDebugPoint.point, pitchHeightScale );

		// Each call instantiates a new marker under this object, and nothing here removes it.
		var go = Instantiate(this.pitchPoint, transform, false);
		// The colour is set on the child's material, then a new Material copied from it is
		// assigned as the shared material.
		Material colourMat = go.transform.GetChild(0).GetComponent<MeshRenderer>().material;
		colourMat.color = pitchDebugPoint.color;
		go.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = new Material(colourMat);
		go.transform.localPosition = point;
	}

	/// <summary>
	/// Reads the ball position at the live time and tests it with inPenaltyArea. Side is 1 for home
	/// and -1 for away, and 0.15 is passed as the last argument.
	/// </summary>
	public bool 		InOppArea()
	{
		v3d pos = sm.match.ball.getPosition(this.GetLiveTime());
		return sm.inPenaltyArea( pos , IsHome ? 1 : -1 ,  0.15f );
	}

	/// <summary>
	/// Does nothing when moscowSnow is null. MainModule is a struct handle, so setting
	/// simulationSpeed on the local copy still reaches the particle system.
	/// </summary>
	private void 		SetMoscowSnowSpeed(float speed)
	{
		if(moscowSnow != null)
		{
			var main =moscowSnow.main;
			main.simulationSpeed = speed;
		}
	}

	/// <summary>
	/// Collects eight goal points, then four built from post x/y with heights taken from goalSize,
	/// and the centre spot. Next come four points at ±17 around backPost[1]'s x, then circle
	/// samples. Each point is drawn with DrawDebugPoint.
	/// </summary>
	public void 		DrawGoalDebugPoints()
	{
		List<pitchDebugPoint> points = new List<pitchDebugPoint>();
		v3d v = new v3d(0,0,0);
		points.Add(new pitchDebugPoint(sm.places.frontPost[0]));
		points.Add(new pitchDebugPoint(sm.places.frontPost[1]));
		points.Add(new pitchDebugPoint(sm.places.backPost[0]));
		points.Add(new pitchDebugPoint(sm.places.backPost[1]));
		points.Add(new pitchDebugPoint(sm.places.bottomCorner[0]));
		points.Add(new pitchDebugPoint(sm.places.bottomCorner[1]));
		points.Add(new pitchDebugPoint(sm.places.topCorner[0]));
		points.Add(new pitchDebugPoint(sm.places.topCorner[1]));

		// These four reuse a post's x and y but take vz from goalSize, using index -1 for the
		// first post of each pair and 1 for the second.
		v = new v3d(sm.places.frontPost[0].vx, sm.places.frontPost[0].vy, sm.goalSize[-1].vz);
		points.Add(new pitchDebugPoint(v));
		v = new v3d(sm.places.frontPost[1].vx, sm.places.frontPost[1].vy, sm.goalSize[1].vz);
		points.Add(new pitchDebugPoint(v));
		v = new v3d(sm.places.backPost[0].vx, sm.places.backPost[0].vy, sm.goalSize[-1].vz);
		points.Add(new pitchDebugPoint(v));
		v = new v3d(sm.places.backPost[1].vx, sm.places.backPost[1].vy, sm.goalSize[1].vz);
		points.Add(new pitchDebugPoint(v));

		points.Add(new pitchDebugPoint(sm.places.centreSpot));

		points.Add(new pitchDebugPoint(new v3d(sm.places.backPost[1].vx, 17f, 0)));
		points.Add(new pitchDebugPoint(new v3d(sm.places.backPost[1].vx, -17f, 0)));
		points.Add(new pitchDebugPoint(new v3d(sm.places.backPost[1].vx - 17f, 17f, 0)));
		points.Add(new pitchDebugPoint(new v3d(sm.places.backPost[1].vx - 17f, -17f, 0)));


		// Steps of π/16 over a full turn give about 32 samples. Each is green when
		// inPenaltyArea(p, 1, 0.15) holds and red otherwise.
		float halfCirclePoints = 16;
		float angStep = Mathf.PI / halfCirclePoints;
		for (float ang = 0.0f; ang < 2 * Mathf.PI; ang += angStep) {
			var p = sm.GetPointOnCircle (0.15f, ang);
			if (sm.inPenaltyArea (p, 1, 0.15f)) { 
				points.Add (new pitchDebugPoint (p, new Color (0.2f, 1, 0)));
			} else { 
				points.Add (new pitchDebugPoint (p, new Color (1, 0.2f, 0)));
			}
		}

		for (int i = 0; i < points.Count; ++i )
			DrawDebugPoint(points[i]);
	}

	/// <summary>
	/// Returns true only when every check passes. The ball must be in the opposition half, and the
	/// shooting meter must be off screen unless gloFlag is set. Possession must be held with no
	/// blocking state: tackle pause, goal scored, spectator, tutorial hide, ball just kicked, match
	/// ended, kickoff return, shooting camera on, penalty-kick action, free ball, ball in the
	/// opposition area, penalties started, or playback.
	/// </summary>
	public bool 		IsShootingValidCurrently()
	{
		if(IsInOppositionHalf())
			if(!shootingMeterController.IsOnScreen() || gloFlag)
				if (IsInPossessionSimple () && !IsInTacklePause () && !goalScored && !IsSpectator && !tutorialShootHide && !BallJustKicked () && !matchEnded && !IsKickoffReturn() && !shootingCam.enabled && sm.match.action != eActions.penaltyKick && !IsFreeBall() && !InOppArea() && !penaltiesStarted && !inPlayback)
					return true;
		return false;
	}

	/// <summary>
	/// teamID 0 counts as the home team, and the used button is cleared only when the request
	/// matches the local side. For example, an away client clears it for teamID 1 and does nothing
	/// for teamID 0.
	/// </summary>
	public void ShotRequestWasInvalid(int teamID)
	{
		bool validTeam = false;
		bool reqForTeamOne = (teamID==0)?true:false;

		if(isHome)
		{
			if(reqForTeamOne)
				validTeam = true;
		}
		else
		{
			if(!reqForTeamOne)
				validTeam = true;
		}

		if(validTeam)
			GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().ClearButtonUsed();
	}

	/// <summary>
	/// Runs only while coinTossRequired is false, then sets it, so repeat calls do nothing until
	/// that flag is cleared. With tossWin 0 the first coin colour and the winner text belong to the
	/// home club; any other value swaps both to the away club.
	/// </summary>
	public void CoinTossNeeded()
	{
		if(coinTossRequired == false)
		{
			Color toss0col = (sm.match.tossWin == 0) ? (homeColour) : (awayColour);
			Color toss1col = (sm.match.tossWin == 0) ? (awayColour) : (homeColour);
			string toss0Name = (sm.match.tossWin == 0) ? (gm.gameData.mpData.GetHomeClubData().clubName) : (gm.gameData.mpData.GetAwayClubData().clubName);
			coinFlipController.SetupCoinColours(toss0col, toss1col);
			coinFlipController.SetupWinnerText(toss0Name);
			coinFlipController.StartCoinFlip();
			coinTossRequired = true;
			GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<MatchPenaltiesBars>().coinFlipWinner = sm.match.tossWin;
		}
	}

	/// <summary>
	/// The two-argument constructor leaves catching false; distanceToBall starts at 15 with either
	/// constructor.
	/// </summary>
	public class KeeperAnimation
	{
		public cPlayer keeper;
		public bool wrongway;
		public bool catching;
		public float distanceToBall = 15.0f;

		public KeeperAnimation(cPlayer player, bool wrong)
		{
			keeper = player;
			wrongway = wrong;
		}

		public KeeperAnimation(cPlayer player, bool catchit, bool wrong)
		{
			keeper = player;
			wrongway = wrong;
			catching = catchit;
		}
	}

	/// <summary>
	/// Unpauses snow and crowd at once, then polls every 0.1 s until cameraEventFinished is set.
	/// The event ends when the ball holder or team differs from playerDoingShot/homeTeamDoingShot,
	/// or on timeout. If the flag is already true on entry, the loop is skipped.
	/// </summary>
	private IEnumerator DisableEverythingForAWhile()
	{
		SetMoscowSnowSpeed (1);
		if (crowdAnim == null)
			crowdAnim = FindObjectOfType<CrowdUVAnimator> ();
		if (crowdAnim != null)
			crowdAnim.SetCrowdPaused (false);

		float time = 0;
		while (cameraEventFinished == false) {
			yield return new WaitForSeconds (0.1f);

			bool passIsComing = (sm.match.playerOnBall == playerDoingShot) 
				&& ((sm.match.teamInPlay == "home") == homeTeamDoingShot);
			if (passIsComing == false) {
				cameraEventFinished = true;

				// When possession has changed, player 1 on the ball marks the event as not
				// instant; any other player marks it as instant.
				if (sm.match.playerOnBall == 1) {
					instantCameraEvent = false;
				} else {
					instantCameraEvent = true;
				}
			}

			// Time is counted by hand in 0.1 s steps, so the timeout below fires after roughly ten
			// polls and clears both event flags.
			time += 0.1f;
			float timeOutTime = 1;
			if (time > timeOutTime) {
				//emergency! the sky engine messed up somewhere
				cameraEventFinished = true;
				longCameraEvent = false;
				instantCameraEvent = false;
			}
		}

		// Layer 5 weight is zeroed on both keepers' child Animators however the wait ended.
		team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(5, 0);
		team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(5, 0);

		if(longCameraEvent == false)
		{
			//in short camera events (goals, saves, wide shots) we don't have a pass waiting to happen, so wait a bit
			if(instantCameraEvent == false)//goals and saves
			{
				yield return new WaitForSeconds (1);
			}
			// For a long event the current camera stays on; only the flags, UI and trails below
			// are reset.
			ToggleToCamera(CameraMode.DEFAULT);
			AdjustPlayerScales(1.0f);
			currentCameraMode = CameraMode.DEFAULT;
		}

		// Both event flags, the 3D UIs, both ball trails and the shot flags are reset on every
		// path.
		instantCameraEvent = false;
		longCameraEvent = false;

		shootUI3D.SetActive(false);
		keeperUI3D.SetActive(false);

		replayOverlayShown = false;

		GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
		GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
		shotMessageShown = false;
		shotMade = false;
	}

}
