/*
 * Drives the per-frame match view from the match engine's state sampled at liveTime. It positions,
 * rotates and animates player models, refreshes their HUD details, and updates the scoreboard and
 * clock, the ball's transform and spin, the camera follow, the crowd volume, the controlled-player
 * action bar, the countdown popups and the shoot button. The shared field ballPos is rewritten by
 * UpdateAllPlayers, UpdateBallVisuals (mirrored when the pitch is flipped) and
 * UpdateBottomBarPlayer, and read by UpdateCameraPos and UpdateCrowdVolume, so those two see
 * whichever value was written last. Many steps compare against remembered fields (prevClock,
 * lastClosestPlayer, teamLastInPossession, lastBallInHalf) and act only on a change, which relies
 * on these methods being called every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SeController
{
	//---------------------PLAYERS------------------------
	private void UpdateAllPlayers()
	{
		timeIntPrev = timeInt;
		string[] teamKeys = new string[]
		{
			"home",
			"away"
		};
		// Used only in the second pass: 0 for home and 1 for away, matching the team argument of
		// setActive and movePlayer. It is advanced at the end of each side.
		int teamIndex = 0;
		ballPos = match.ball.getPosition(liveTime);
		// Two-slot ranking per side: a new closest distance pushes the old closest into second
		// place. For distances 5, 3, 4, closest becomes 5, then 3 (second 5), then second becomes
		// 4. The player ids stay 0 if a side has no entries.
		float closestHomeDist = float.PositiveInfinity;
		float secondHomeDist = float.PositiveInfinity;
		float closestAwayDist = float.PositiveInfinity;
		float secondAwayDist = float.PositiveInfinity;
		int closestHomePlayer = 0;
		int secondHomePlayer = 0;
		int closestAwayPlayer = 0;
		int secondAwayPlayer = 0;
		float distToBall = 0f;
		foreach (string teamKey in teamKeys)
		{
			team1 = match.teams[teamKey];
			foreach (KeyValuePair<int, cPlayer> entry in team1.teamPos)
			{
				player1 = entry.Value;
				pos = player1.getPosition(liveTime);
				distToBall = v3d.dist(ballPos, pos);
				if (teamKey == "home")
				{
					if (distToBall < closestHomeDist)
					{
						secondHomeDist = closestHomeDist;
						secondHomePlayer = closestHomePlayer;
						closestHomeDist = distToBall;
						closestHomePlayer = player1.playerNum;
					}
					else if (distToBall < secondHomeDist)
					{
						secondHomeDist = distToBall;
						secondHomePlayer = player1.playerNum;
					}
				}
				else if (distToBall < closestAwayDist)
				{
					secondAwayDist = closestAwayDist;
					secondAwayPlayer = closestAwayPlayer;
					closestAwayDist = distToBall;
					closestAwayPlayer = player1.playerNum;
				}
				else if (distToBall < secondAwayDist)
				{
					secondAwayDist = distToBall;
					secondAwayPlayer = player1.playerNum;
				}
			}
		}
		// Second pass: visibility comes from playerCache, while pose and HUD work covers only the
		// players in teamPos.
		foreach (string side in teamKeys)
		{
			team = match.teams[side];
			foreach (KeyValuePair<int, cPlayer> cacheEntry in team.playerCache)
			{
				player = cacheEntry.Value;
				// Shirt numbers start at 1, so slots are playerNum - 1; the keeper (playerNum 1)
				// uses slot 0.
				setActive(teamIndex, player.playerNum - 1, player.onPitch);
			}
			foreach (KeyValuePair<int, cPlayer> posEntry in team.teamPos)
			{
				player = posEntry.Value;
				v3d playerPos = getPlayerPosition(player, liveTime);
				// The engine is sampled both now and one second ahead, and SmoothDamp eases toward
				// the future value over half a second.
				float smoothTime = 1f;
				float rotation;
				float nextRotation;
				bool isLockedShooter = false;
				// A locked shooter is matched by its teamPos dictionary key and its side string,
				// both stored when visuals were paused further down this method.
				if (lockedShooter && lockedShooterShirtNum == posEntry.Key && lockedShooterTeam == side)
				{
					isLockedShooter = true;
				}
				if (isLockedShooter)
				{
					// Current and next rotation are identical here, so the damping below has no
					// target to move toward and the shooter's facing holds.
					rotation = player.getRotation(0f, PitchFlipped, true);
					nextRotation = player.getRotation(0f, PitchFlipped, true);
					// The position is captured on the first locked frame, or refreshed while the
					// engine is paused, and reused after that, so the shooter stays put.
					if (enginePaused || lockedPos == null)
					{
						playerPos = getPlayerPosition(player, liveTime);
						lockedPos = playerPos;
					}
					else
					{
						playerPos = lockedPos;
					}
				}
				else
				{
					rotation = player.getRotation(liveTime, PitchFlipped, false);
					nextRotation = player.getRotation(liveTime + smoothTime, PitchFlipped, false);
				}
				float speed = player.getSpeed(liveTime);
				float nextSpeed = player.getSpeed(liveTime + smoothTime);
				float smoothedSpeed;
				float smoothedRotation;
				Transform playerModel;
				if (side == "home")
				{
					// The velocity arrays are indexed by playerNum - 1 and keep SmoothDamp's
					// velocity between frames; each side has its own arrays so the two number-1
					// players do not share state.
					smoothedSpeed = Mathf.SmoothDamp(speed, nextSpeed, ref team1PlayerSpeeds[player.playerNum - 1], smoothTime / 2f);
					if (keeperDiving && player.playerNum == 1)
					{
						// 0 works as the "not yet captured" marker, so a keeper whose rotation is
						// exactly 0 is recaptured on the next frame.
						if (keeper1LockAngle == 0f)
						{
							keeper1LockAngle = rotation;
						}
						smoothedRotation = keeper1LockAngle;
					}
					else
					{
						smoothedRotation = Mathf.SmoothDamp(rotation, nextRotation, ref team1PlayerRotations[player.playerNum - 1], smoothTime / 2f);
					}
				}
				else
				{
					smoothedSpeed = Mathf.SmoothDamp(speed, nextSpeed, ref team2PlayerSpeeds[player.playerNum - 1], smoothTime / 2f);
					if (keeperDiving && player.playerNum == 1)
					{
						if (keeper2LockAngle == 0f)
						{
							keeper2LockAngle = rotation;
						}
						smoothedRotation = keeper2LockAngle;
					}
					else
					{
						smoothedRotation = Mathf.SmoothDamp(rotation, nextRotation, ref team2PlayerRotations[player.playerNum - 1], smoothTime / 2f);
					}
				}
				// The speed is mapped to an animator value. With maxSpeed 8 and speed 4, animSpeed
				// is 8 and the factor is 0.5^4 = 0.0625, giving 2 + 8 * 0.0625 = 2.5. At full
				// speed the result is 2 + 16 = 18. Values of 2 or less pass through unchanged.
				float maxSpeed = player.maxSpeed();
				float animSpeedScale = 16f;
				float animSpeed = animSpeedScale * (smoothedSpeed / maxSpeed);
				float speedFactor = animSpeed / 16f;
				if (speedFactor > 1f)
				{
					speedFactor = 1f;
				}
				speedFactor = Mathf.Pow(speedFactor, 4f);
				if (animSpeed > 2f)
				{
					animSpeed = 2f + animSpeed * speedFactor;
				}
				// Positions with vy at or below -127 skip the clamp and are placed at 200, 200.
				// All other positions are kept within the pitch rectangle centred on the origin.
				if (playerPos.vy > -127f)
				{
					playerPos.vx = Mathf.Clamp(playerPos.vx, -realPitchLength / 2f, realPitchLength / 2f);
					playerPos.vy = Mathf.Clamp(playerPos.vy, -realPitchWidth / 2f, realPitchWidth / 2f);
				}
				else
				{
					playerPos.vx = 200f;
					playerPos.vy = 200f;
				}
				movePlayer(teamIndex, player.playerNum - 1, playerPos);
				// Looked up by scene object name once and then cached. That object must exist on
				// the first call.
				if (cardController == null)
				{
					cardController = GameObject.Find("LeftPlayerAbilitySlot").GetComponent<MatchCardCycler>();
				}
				SeFixtureInfo.SePlayerInfo[] fixturePlayers;
				if (side == "home")
				{
					// Fixture players are indexed by playerNum itself, while the outfield detail
					// controllers and models use playerNum - 2. For playerNum 2, controller and
					// model index 0 pair with fixture entry 2.
					fixturePlayers = this.gm.g_fixInfo.fixtureInfo.home.players;
					if (player.teamPos == 1)
					{
						// HUD refresh is throttled to calls where the counter is a multiple of
						// playerCircleFadeModulus; with a modulus of 5 it runs every fifth call.
						// The model transform is still chosen on every call.
						if (updateFunctionCallCount % playerCircleFadeModulus == 0)
						{
							team1KeeperPlayerDetailsController.UpdateCircleIcons(player);
							cardController.UpdateCardRechargeFill(player);
							team1KeeperPlayerDetailsController.SetName(getPlayerSurname(player, team));
							team1KeeperPlayerDetailsController.setPlayerLevelNumber(getPlayerLevel(player));
							abilityCounter = 0;
							while (abilityCounter < fixturePlayers[player.playerNum].abilities.Length)
							{
								team1KeeperPlayerDetailsController.SetPlayerAbilityIcon(fixturePlayers[player.playerNum].abilities[abilityCounter], abilityCounter);
								abilityCounter++;
							}
							team1KeeperPlayerDetailsController.SetFitnessBar(player.freshness);
						}
						playerModel = team1Keeper.transform.GetChild(0);
					}
					else
					{
						if (updateFunctionCallCount % playerCircleFadeModulus == 0)
						{
							team1PlayerPlayerDetailsController[player.playerNum - 2].UpdateCircleIcons(player);
							cardController.UpdateCardRechargeFill(player);
							team1PlayerPlayerDetailsController[player.playerNum - 2].SetName(getPlayerSurname(player, team));
							team1PlayerPlayerDetailsController[player.playerNum - 2].setPlayerLevelNumber(getPlayerLevel(player));
							abilityCounter = 0;
							while (abilityCounter < fixturePlayers[player.playerNum].abilities.Length)
							{
								team1PlayerPlayerDetailsController[player.playerNum - 2].SetPlayerAbilityIcon(fixturePlayers[player.playerNum].abilities[abilityCounter], abilityCounter);
								abilityCounter++;
							}
							team1PlayerPlayerDetailsController[player.playerNum - 2].SetFitnessBar(player.freshness);
							// Only outfield entries get a fade amount; the keeper branch above
							// sets none.
							team1PlayerPlayerDetailsController[player.playerNum - 2].SetDetailsFadeAmount(GetFadePlayerCircleData(player));
						}
						playerModel = team1Players[player.playerNum - 2].transform.GetChild(0);
					}
				}
				else
				{
					fixturePlayers = this.gm.g_fixInfo.fixtureInfo.away.players;
					if (player.teamPos == 1)
					{
						if (updateFunctionCallCount % playerCircleFadeModulus == 0)
						{
							team2KeeperPlayerDetailsController.UpdateCircleIcons(player);
							cardController.UpdateCardRechargeFill(player);
							team2KeeperPlayerDetailsController.SetName(getPlayerSurname(player, team));
							team2KeeperPlayerDetailsController.setPlayerLevelNumber(getPlayerLevel(player));
							abilityCounter = 0;
							while (abilityCounter < fixturePlayers[player.playerNum].abilities.Length)
							{
								team2KeeperPlayerDetailsController.SetPlayerAbilityIcon(fixturePlayers[player.playerNum].abilities[abilityCounter], abilityCounter);
								abilityCounter++;
							}
							team2KeeperPlayerDetailsController.SetFitnessBar(player.freshness);
						}
						playerModel = team2Keeper.transform.GetChild(0);
					}
					else
					{
						if (updateFunctionCallCount % playerCircleFadeModulus == 0)
						{
							team2PlayerPlayerDetailsController[player.playerNum - 2].UpdateCircleIcons(player);
							cardController.UpdateCardRechargeFill(player);
							team2PlayerPlayerDetailsController[player.playerNum - 2].SetName(getPlayerSurname(player, team));
							team2PlayerPlayerDetailsController[player.playerNum - 2].setPlayerLevelNumber(getPlayerLevel(player));
							abilityCounter = 0;
							while (abilityCounter < fixturePlayers[player.playerNum].abilities.Length)
							{
								team2PlayerPlayerDetailsController[player.playerNum - 2].SetPlayerAbilityIcon(fixturePlayers[player.playerNum].abilities[abilityCounter], abilityCounter);
								abilityCounter++;
							}
							team2PlayerPlayerDetailsController[player.playerNum - 2].SetFitnessBar(player.freshness);
							team2PlayerPlayerDetailsController[player.playerNum - 2].SetDetailsFadeAmount(GetFadePlayerCircleData(player));
						}
						playerModel = team2Players[player.playerNum - 2].transform.GetChild(0);
					}
				}
				// In normal play the animator is driven. While movement visuals are paused, only
				// the facing is adjusted and the ball carrier becomes the locked shooter.
				if (!pauseMovementVisuals)
				{
					Animator animator = playerModel.GetComponent<Animator>();
					// Each recognised action fires its trigger once and then resets currentAction
					// to 0, so the animation does not restart on later frames. Power is 1 for
					// action 6, 0 for action 1 and 0.5 for actions 11, 15 and 17.
					switch ((int)player.currentAction)
					{
						case 6: // Is shooting
							animator.SetFloat("Power", 1f);
							animator.SetTrigger("Kick");
							ballObj.transform.Find("ParticlesBallTrail").GetComponent<ParticleSystem>().Play();
							player.currentAction = 0f;
							break;
						case 1: // Is Passing
							animator.SetFloat("Power", 0f);
							animator.SetTrigger("Kick");
							player.currentAction = 0f;
							break;
						case 11:
						case 15:
						case 17:
							animator.SetFloat("Power", 0.5f);
							animator.SetTrigger("Kick");
							player.currentAction = 0f;
							break;
						case 3:
						case 9:
							animator.SetTrigger("Tackle");
							player.currentAction = 0f;
							break;
					}
					if (animator.GetBool("SetUpToShoot"))
					{
						animator.SetBool("SetUpToShoot", false);
					}
					Vector3 localEulerAngles = playerModel.localEulerAngles;
					if (!IsInShootPause()) 
					{ 
						// Engine rotation is in radians and is converted to degrees about the
						// model's y axis. It is left alone during a shoot pause.
						playerModel.localEulerAngles = new Vector3(localEulerAngles.x, smoothedRotation * 57.29578f, localEulerAngles.z);
					}
					if (tacticsPause)
					{
						animator.SetFloat("Speed", 0f);
					}
					else
					{
						animator.SetFloat("Speed", animSpeed);
					}
					// Dribbling is shown only for the engine's ball holder on the team in play,
					// when the ball is not free and the engine is in the playing state.
					if (player.playerNum == match.playerOnBall && team.homeAway == match.teamInPlay && !IsFreeBall() && match.engineState == MatchEngine.matchEngineState.playing)
					{
						animator.SetBool("Dribbling", true);
					}
					else
					{
						animator.SetBool("Dribbling", false);
					}
				}
				else
				{
					Vector3 pausedEulerAngles = playerModel.localEulerAngles;
					// The carrier snaps to its raw engine rotation and is recorded as the locked
					// shooter. The check near the top of the loop then holds its position and
					// facing on later frames.
					if (player.playerNum == match.playerOnBall && team.homeAway == match.teamInPlay)
					{
						rotation = player.getRotation(liveTime, PitchFlipped, false);
						playerModel.localEulerAngles = new Vector3(pausedEulerAngles.x, rotation * 57.29578f, pausedEulerAngles.z);
						lockedShooter = true;
						unlockingShooter = false;
						lockedShooterShirtNum = match.playerOnBall;
						lockedShooterTeam = match.teamInPlay;
					}
					else if (match.engineState >= MatchEngine.matchEngineState.halfTimeWait && GetGoalkeeperCamera().enabled)
					{
						playerModel.localEulerAngles = new Vector3(pausedEulerAngles.x, smoothedRotation * 57.29578f, pausedEulerAngles.z);
					}
				}
				// Plays the substitution effect once, because the flag is cleared right after.
				if (player.justSubbed)
				{
					PitchEffects effects = GameObject.Find("EffectsController").GetComponent<PitchEffects>();
					effects.AddEffectToGameObject(playerModel.gameObject, effects.subTPEffect, 1.2f, false);
					player.justSubbed = false;
				}
			}
			teamIndex++;
		}
	}
	//----------------------------------------------------

	//-----------------------SCORE BOARD------------
	private void UpdateScoreboard()
	{
		GameObject homeScoreObj = GameObject.Find("HomeScore");
		Text homeScoreText = homeScoreObj.GetComponent<Text>();
		GameObject awayScoreObj = GameObject.Find("AwayScore");
		Text awayScoreText = awayScoreObj.GetComponent<Text>();
		GameObject timeObj = GameObject.Find("Time");
		Text timeText = timeObj.GetComponent<Text>();
		// Fires only on the frame the clock crosses 30 going down, and only if rejoinTime is above
		// 30; rejoinTime is updated in UpdateBallVisuals while rejoining.
		if (match.clock <= 30f && prevClock > 30f && rejoinTime > 30f)
		{
			doOtherActions("n-30s", string.Empty);
		}
		// Crossing zero in period 0 raises "m-ft" when the scores differ. Level scores raise
		// "m-et" and set isExtraTime.
		if (match.clock <= 0f && prevClock > 0f)
		{
			if (match.currentPeriod == 0)
			{
				if (match.matchStats.teams["home"].score != match.matchStats.teams["away"].score)
				{
					doOtherActions("m-ft", string.Empty);
				}
				else
				{
					doOtherActions("m-et", string.Empty);
					isExtraTime = true;
				}
			}
		}
		else if (!maxGoalWinDisplayed && (match.soccerEngine.matchStats.teams["home"].score == match.maxGoals || match.soccerEngine.matchStats.teams["away"].score == match.maxGoals))
		{
			// The flag makes the max-goals message show once, even though the score condition
			// stays true afterwards.
			maxGoalWinDisplayed = true;
			doOtherActions("m-mgw", string.Empty);
		} 
		if (match.clock != 9999f)
		{
			// For example, a clock of 75 seconds shows "1:15".
			TimeSpan timeSpan = TimeSpan.FromSeconds(match.clock);
			timeText.text = string.Format("{0:D1}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
		}
		// Blinking starts when the clock crosses 30 and stops when it crosses 0. In between, the
		// text colour alternates every whole second: 28.x is red and 29.x is white.
		if (match.clock <= 0f && prevClock > 0f)
		{
			countdownTimer.GetComponent<Animator>().SetBool("startBlinking", false);
		}
		else if (match.clock <= 30f)
		{
			if (prevClock > 30f)
			{
				countdownTimer.GetComponent<Animator>().SetBool("startBlinking", true);
			}
			if ((int)match.clock % 2 == 0)
			{
				timeText.color = Color.red;
			}
			else
			{
				timeText.color = Color.white;
			}
		}
		// Must run after both crossing checks; each of them compares the new clock against the
		// previous frame's value.
		prevClock = match.clock;
		int homeScore = match.matchStats.teams["home"].score;
		int awayScore = match.matchStats.teams["away"].score;
		homeScoreText.text = homeScore.ToString();
		awayScoreText.text = awayScore.ToString();
	}
	//----------------------------------------------

	//----------------VISUALS----------------
	//---------------------------BALL--------------------
	private void UpdateBallVisuals()
	{
		ball = match.ball;
		ballPos = ball.getPosition(liveTime);
		// Both horizontal axes are negated so the ball matches the mirrored pitch; height is left
		// unchanged.
		if (PitchFlipped)
		{
			ballPos.vx *= -1f;
			ballPos.vy *= -1f;
		}
		float groundHeight = 1.02f;
		float heightOffset = 0.05f;
		
		// With vz 0 the height is 0.97, which is clamped up to 1.02. The ball only rises once vz *
		// 0.145 / matchHeightScale exceeds 0.05.
		float ballHeight = groundHeight - heightOffset + ballPos.vz * 0.145f / matchHeightScale;
		if (ballHeight < groundHeight)
		{
			ballHeight = groundHeight;
		}
		Vector3 groundPos = pitchToWorld(ballPos, groundHeight);
		Vector3 airPos = pitchToWorld(ballPos, ballHeight);
		// The root sits at ground level, and the visual child is offset in z by the height
		// difference further down.
		ballObj.transform.localPosition = groundPos;
		// When player 1 holds the ball, the ball follows a bone reached through a fixed rig path.
		// A rig with a different hierarchy would make the GetChild chain throw.
		if (ball.player != null && ball.player.playerNum == 1)
		{
			Transform handBone = ball.player.currentObject.transform.GetChild(0).Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle").GetChild(0).GetChild(0).GetChild(0).GetChild(0);
			// HoldBall is set once per hold, when no animator is remembered and no throw is under
			// way.
			if (lastPlayerHoldingBall == null && !throwingBall)
			{
				lastPlayerHoldingBall = ball.player.currentObject.transform.GetChild(0).GetComponent<Animator>();
				lastPlayerHoldingBall.SetBool("HoldBall", true);
			}
			if (handBone != null)
			{
				ballVisual.position = handBone.position;
				ballShadow.position = handBone.position;
			}
		}
		else
		{
			// On release, HoldBall is cleared on the remembered animator, and the throw flag is
			// reset.
			if (lastPlayerHoldingBall != null)
			{
				lastPlayerHoldingBall.SetBool("HoldBall", false);
				lastPlayerHoldingBall = null;
			}
			if (throwingBall)
			{
				throwingBall = false;
			}
			ballVisual.localPosition = new Vector3(0f, 0f, airPos.z - ballObj.transform.localPosition.z);
			ballShadow.localPosition = new Vector3(0f, 0f, airPos.z - ballObj.transform.localPosition.z);
		}
		if (!showBall || forceHideBall)
		{
			// The ball is hidden by moving it 1000 units up. The countdown trigger is set on every
			// call while the ball stays hidden, unless this is a tutorial, rejoin or spectate
			// session.
			ballObj.transform.position += new Vector3(0f, 1000f, 0f);
			if (!gm.gameData.mpData.isInteractiveTutorial && !gm.gameData.mpData.isRejoining && !gm.gameData.mpData.isSpectating)
			{
				GameObject.Find("MatchCanvas/IntroText").GetComponent<Animator>().SetTrigger("StartCountdown");
			}
		}
		if (gm.gameData.mpData.isRejoining)
		{
			// While rejoining, this tracks the clock; it is what gates the 30-second notice in
			// UpdateScoreboard.
			rejoinTime = match.clock;
		}
		ballParticles.localPosition = ballVisual.localPosition;
		ballSmallPos = new Vector3(ballVisual.transform.position.x, ballVisual.transform.position.y, ballVisual.transform.position.z);
		ball.calcAngvel(liveTime);
		if (PitchFlipped)
		{
			v3d.scale(ball.angVel, -1f, false);
		}
		// Integrates the orientation as q += 0.5 * dt * (w * q) and then normalizes it to keep a
		// unit quaternion. The angular velocity's x and y are swapped to suit the model's axes.
		// The rotation keeps integrating even when rotateBall is off.
		Quaternion spin = new Quaternion(ball.angVel.vy, ball.angVel.vx, ball.angVel.vz, 0f);
		spin *= ballRot;
		float halfDt = 0.5f * dt;
		ballRot.x += spin.x * halfDt;
		ballRot.y += spin.y * halfDt;
		ballRot.z += spin.z * halfDt;
		ballRot.w += spin.w * halfDt;
		ballRot = cQuat.Normalize(ballRot);
		if (rotateBall)
		{
			ballVisual.transform.localRotation = ballRot;
		}
		// The ball grows with height: 0.12 on the ground and 0.24 at vz 10.
		float newBallScale = 0.12f + ballPos.vz * 0.012f;
		ballVisual.transform.localScale = new Vector3(newBallScale, newBallScale, newBallScale);
	}
	//----------------------------------------------
	//---------------------------CAMERA-----------------
	private void UpdateCameraPos()
	{
		float targetY = 0f;
		float targetX = 0f;
		// Controls mode 0 uses the tuned offsets, multipliers and limits. Any other mode
		// overwrites those fields on every call, so they keep the new values afterwards.
		if (PlayerPrefs.GetInt("Controls") == 0)
		{
			targetY = ballPos.vx + halfwayLineOffset;
			targetX = ballPos.vy / cameraMoveDistanceMultiplier;
			if (targetY > halfwayLineOffset)
			{
				// Different divisors apply above and below the halfway offset, so the camera
				// travels differently toward each end.
				targetY /= cameraPosVerticalMultiplier;
			}
			else
			{
				targetY /= cameraNegVerticalMultiplier;
			}
			if (targetY > cameraLimitY + halfwayLineOffset + cameraYOffset + topLimitOffset)
			{
				targetY = cameraLimitY + halfwayLineOffset + cameraYOffset + topLimitOffset;
			}
			if (targetY < -cameraLimitY + halfwayLineOffset + cameraYOffset + bottomLimitOffset)
			{
				targetY = -cameraLimitY + halfwayLineOffset + cameraYOffset + bottomLimitOffset;
			}
			// During penalties the camera is pinned to the top limit, whatever the ball position.
			if (penaltiesStarted)
			{
				targetY = cameraLimitY + halfwayLineOffset + cameraYOffset + topLimitOffset;
			}
			if (targetX > cameraLimitX)
			{
				targetX = cameraLimitX;
			}
			if (targetX < -cameraLimitX)
			{
				targetX = -cameraLimitX;
			}
		}
		else
		{
			cameraLimitY = 1.4f;
			cameraLimitX = 0.15f;
			cameraYOffset = 0f;
			halfwayLineOffset = 0f;
			cameraMoveDistanceMultiplier = 10f;
			// For example, ball x of 20 gives 2, which is clamped to 1.4.
			targetY = ballPos.vx / cameraMoveDistanceMultiplier;
			targetX = ballPos.vy / cameraMoveDistanceMultiplier;
			if (targetY > cameraLimitY)
			{
				targetY = cameraLimitY;
			}
			if (targetY < -cameraLimitY)
			{
				targetY = -cameraLimitY;
			}
			if (targetX > cameraLimitX)
			{
				targetX = cameraLimitX;
			}
			if (targetX < -cameraLimitX)
			{
				targetX = -cameraLimitX;
			}
		}
		Vector3 localPosition = mainCam.transform.parent.localPosition;
		// The camera's parent moves, not the camera. The damping velocities persist in fields, and
		// z is kept.
		float newY = Mathf.SmoothDamp(localPosition.y, targetY, ref dampedCameraPosY, 0.5f);
		float newX = Mathf.SmoothDamp(localPosition.x, targetX, ref dampedCameraPosX, 0.5f);
		mainCam.transform.parent.localPosition = new Vector3(newX, newY, localPosition.z);
	}
	//------------------------------------------------
	//-----------------------------CROWDSOUND---------
	private void UpdateCrowdVolume()
	{
		int crowdRange = 25;
		float baseVolume = 0.2f;
		float volumeRange = 1f - baseVolume;
		int goalX = 52;
		// Goals are taken at x = ±52 on the centre line, and only the first goal within range adds
		// volume.
		float distToGoal = v3d.dist(ballPos, new v3d(goalX, 0f, 0f));
		float distToOtherGoal = v3d.dist(ballPos, new v3d((float)(-(float)goalX), 0f, 0f));
		float target = baseVolume;
		if (distToGoal < crowdRange)
		{
			// For example, 10 units from the goal gives 0.2 + (15 / 25) * 0.8 = 0.68 before
			// sfxVolume is applied.
			target += ((crowdRange - distToGoal) / crowdRange) * volumeRange;
		}
		else if (distToOtherGoal < crowdRange)
		{
			target += ((crowdRange - distToOtherGoal) / crowdRange) * volumeRange;
		}
		backgroundAudioSource.volume = target * sfxVolume;
		missSoundLastPlayed += dt;
		// && binds before ||, so the test is (timer over 10 s, throw-in and no holder) or goal
		// kick. A goal kick alone is enough. The clip plays only when the source is idle.
		if (missSoundLastPlayed > 10f && match.engineState == MatchEngine.matchEngineState.throwIn && ball.player == null || match.engineState == MatchEngine.matchEngineState.goalKick)
		{
			if (!asource.isPlaying)
			{
				asource.clip = mac.Miss;
				missSoundLastPlayed = 0;
				asource.Play();
			}
		}
		// Full time silences the crowd and overrides the volume set earlier in this call.
		if (match.engineState == MatchEngine.matchEngineState.fulltime)
		{
			matchEnded = true;
			backgroundAudioSource.volume = 0f;
		}
	}
	//-----------------------------------------------------

	//---------------------------ActionBar-------------------
	//-------------CLOSEST PLAYER---------
	private void UpdateBottomBarPlayer() 
	{
		ballPos = match.ball.getPosition(liveTime);

		if (sm.match.teamInPlay == GetTeamTypeString(isHome)) // IF OUR TEAM IN POSSESSION
		{
			playerController.ShowInPossession();
			if (!this.passShootButtonsShown)
			{
				this.passShootButtonsShown = true;
			}
		}
		else // OTHER
		{
			playerController.HideInPossession();
			if (!tutorialTackleButtonsHidden)
			{
				if (this.passShootButtonsShown)
				{
					this.passShootButtonsShown = false;
				}
			}

		}
		// 0 for home and 1 for away; any other team string counts as 0.
		int teamInPossessionNum = 0;
		int playerInPossessionNum = sm.match.playerOnBall;
		if (sm.match.teamInPlay == "away")
		{
			teamInPossessionNum = 1;
		}
		int closestPlayer = 0;
		if (sm.match.teamInPlay == GetTeamTypeString(isHome))
		{
			lastPlayerInControl = 0; // Reset last player in control as our team has the ball now
			closestPlayer = sm.match.playerOnBall;
			// While the carrier differs from the next carrier, the transition flag stays set. When
			// they match again, the ability buttons refresh once.
			if (sm.match.playerOnBall != sm.match.nextPlayerOnBall)
			{
				if (!this.transitioningPlayers)
				{
					this.transitioningPlayers = true;
				}

			}
			else if (this.transitioningPlayers)
			{
				this.transitioningPlayers = false;
				abilitiesButtons.ShowPlayersAbilityButtons(closestPlayer);
			}
		}
		else // IF OPPOSITION TEAM HAS THE BALL
		{
			// When defending, the controlled player is the first entry from getClosestPlayers, or
			// the keeper (1) while the opposition is shooting.
			int[] closestPlayers = sm.match.teams[GetTeamTypeString(isHome)].getClosestPlayers(this.ballPos, null, null, null);
			closestPlayer = closestPlayers[0];
			if (this.oppositionShooting) // OPPOSITION SHOOTING FORCE LOCK CONTROLLED PLAYER TO GK
			{
				closestPlayer = 1;
			}
			// Buttons refresh only when the chosen player changes and the ball is not free. The
			// keeper's buttons are skipped, but the change is still remembered.
			if (!IsFreeBall() && this.lastPlayerInControl != closestPlayer)
			{
				if (closestPlayer != 1)
				{
					abilitiesButtons.ShowPlayersAbilityButtons(closestPlayer);
				}
				this.lastPlayerInControl = closestPlayer;
			}
		}

		// A change of possessing team clears used buttons and resets the input phase. A new
		// carrier on the same team only resets the input when a pass target is visible.
		if (teamInPossessionNum != this.teamLastInPossession) // IF POSSESSION CHANGES
		{
			abilitiesButtons.ClearButtonUsed();
			abilitiesButtons.ShowPlayersAbilityButtons(closestPlayer);
			ShowPlayerInPossession(playerInPossessionNum, teamInPossessionNum);
			this.teamLastInPossession = teamInPossessionNum;
			this.playerLastInPossession = playerInPossessionNum;
			pitchInput.ResetInputPhase();
		}
		else if (sm.match.playerOnBall != this.playerLastInPossession) // IF POSSESSION DOESN'T CHANGE BUT SAME TEAM INTERCEPTS
		{
			ShowPlayerInPossession(playerInPossessionNum, teamInPossessionNum);
			this.teamLastInPossession = teamInPossessionNum;
			this.playerLastInPossession = playerInPossessionNum;
			if (this.passTargetVisible)
			{
				pitchInput.ResetInputPhase();
			}
		}
		int teamNum = 0;
		if (!this.isHome)
		{
			teamNum = 1;
		}
		
		
		// A switch to the keeper always clears the button ability. For an outfield switch the flag
		// flips: off turns on, and on clears the ability and turns off.
		if (closestPlayer == 1)
		{
			if (this.lastClosestPlayer != closestPlayer)
			{
				this.cardController.ShowCard(closestPlayer);
				this.playerController.ShowPlayer(closestPlayer);
				abilitiesButtons.ClearButtonUsed();
				abilitiesButtons.ShowPlayersAbilityButtons(closestPlayer);
				pitchInput.ClearButtonAbility();
				this.showingAbilityOnButtons = false;
				this.lastClosestPlayer = closestPlayer;
			}
		}
		else if (this.lastClosestPlayer != closestPlayer)
		{
			cardController.ShowCard(closestPlayer);
			this.playerController.ShowPlayer(closestPlayer);
			abilitiesButtons.ClearButtonUsed();
			abilitiesButtons.ShowPlayersAbilityButtons(closestPlayer);
			if (!this.showingAbilityOnButtons)
			{
				this.showingAbilityOnButtons = true;
			}
			else
			{
				pitchInput.ClearButtonAbility();
				this.showingAbilityOnButtons = false;
			}
			this.lastClosestPlayer = closestPlayer;
		}
		// The selection circle is shown only while defending; while attacking, the bar override is
		// reset.
		if (sm.match.teamInPlay != GetTeamTypeString(isHome))
		{
			ShowPlayerSelectedCircle(closestPlayer, teamNum);
		}
		else
		{
			this.barOverridingPlayerNum = 0;
		}
		if (PlayerPrefs.GetInt("Controls") == 1)
		{
			// The ability flag follows whether the controlled player's fitness is above the cost
			// of the first current ability.
			float fitness = sm.match.teams[GetTeamTypeString(isHome)].players[closestPlayer].getFitness();
			if (fitness > cardController.GetCurrentAbilities()[0].GetAbilityCost())
			{
				if (!this.showingAbilityOnButtons)
				{
					this.showingAbilityOnButtons = true;
				}
			}
			else if (this.showingAbilityOnButtons)
			{
				pitchInput.ClearButtonAbility();
				this.showingAbilityOnButtons = false;
			}
		}
	}
	//-----------------------------------

	//----TIMERS--------
	private void UpdateTimers()
	{
		// Counts up by dt and clears on the first call after reaching shotDirectionTime. With a
		// time of 1 and dt of 0.4 the count goes 0.4, 0.8, 1.2, and the next call resets it.
		if (this.shotDirectionSet)
		{
			if (this.timeSinceShotDirectionGiven >= this.shotDirectionTime)
			{
				this.shotDirectionSet = false;
				this.timeSinceShotDirectionGiven = 0f;
			}
			if (this.timeSinceShotDirectionGiven < this.shotDirectionTime)
			{
				this.timeSinceShotDirectionGiven += this.dt;
			}
		}
		// Shows one popup per call while the counter is at or above the whole-second clock, then
		// decrements. Rejoining at clock 5 catches up with popups 10, 9 and so on, one per call,
		// down to 5. The value 0 is never shown. The counter is reset to 10 once the clock is 11
		// or more.
		if ((int)sm.match.clock <= 10 && sm.match.clock >= 0)
		{
			if (this.countdownPopupValue >= (int)sm.match.clock)
			{
				if (this.countdownPopupValue > 0)
				{
					this.ShowCountdownPopup(this.countdownPopupValue);
					this.countdownPopupValue--;
				}
			}
		}
		else if (sm.match.clock > 0)
		{
			this.countdownPopupValue = 10;
		}
	}
	//-----------------

	//-----------BUTTONS----------------
	private void UpdateButtons()
	{
		
		bool ballInOppHalf = this.match.ball.getPosition(liveTime).vx > 0f;
		bool ballInOppArea = this.InOppArea();
		// The last-seen flags update only while our side has the ball, so a change that happens
		// during the opposition's possession triggers a refresh after the ball is regained.
		if (this.lastBallInHalf != ballInOppHalf && this.match.teamInPlay == GetTeamTypeString(isHome))
		{
			abilitiesButtons.ShowPlayersAbilityButtons(this.match.playerOnBall);
			this.lastBallInHalf = ballInOppHalf;
		}
		if (this.lastBallInBox != ballInOppArea && this.match.teamInPlay == GetTeamTypeString(isHome))
		{
			abilitiesButtons.ShowPlayersAbilityButtons(this.match.playerOnBall);
			this.lastBallInBox = ballInOppArea;
		}
		if (this.IsShootingValidCurrently())
		{
			if (!this.pitchShootButton.gameObject.activeSelf)
			{
				this.pitchShootButton.gameObject.SetActive(true);
				this.shootButtonVisible = true;
			}
			float weight = this.GetShootButtonWeight(false);
			this.pitchShootButtonFill.localScale = new Vector3(weight, weight, 0f);
			ParticleSystem.EmissionModule emission = this.pitchShootButtonFlames.emission;
			// A weight of 0.65 gives no flames, and a weight of 1 gives about 200 per second.
			float flameStrength = (weight - 0.65f) * 2.86f;
			emission.rateOverTime = 200f * flameStrength;

			weight = this.GetShootButtonWeight(true);
			// The weight is rescaled the same way and capped at 80%. It is applied to layer 4 of
			// team2Keeper when our side is in play and of team1Keeper otherwise.
			weight = (weight - 0.65f) * 2.86f;
			weight *= 0.8f;
			if (match.teamInPlay == GetTeamTypeString(isHome))
			{
				team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(4, weight);
			}
			else
			{
				team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(4, weight);
			}
		}
		else
		{
			if (this.pitchShootButton.gameObject.activeSelf)
			{
				this.pitchShootButton.gameObject.SetActive(false);
				this.shootButtonVisible = false;
			}
			// When shooting is not valid, both keepers' layer 4 is reset to 0.
			team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(4, 0f);
			team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(4, 0f);
		}
		// The button is forced visible while gloFlag is set and the shooting meter is on screen.
		if (this.gloFlag && this.shootingMeterController.IsOnScreen() && !this.pitchShootButton.gameObject.activeSelf)
		{
			this.pitchShootButton.gameObject.SetActive(true);
			this.shootButtonVisible = true;
		}
		// The "c" key fires the shoot logic when shooting is currently valid.
		if (Input.GetKeyDown("c"))
		{
			if (IsShootingValidCurrently())
			{
				pitchInput.ShootButtonLogic(true, 0f, 0, 0, 0f);
			}
		}
		if (match.teamInPlay == GetTeamTypeString(isHome))
		{
			// Each of the three flags refreshes the ability buttons once, on the frame its
			// condition turns true, and is cleared when the condition ends.
			if (this.BallJustKicked())
			{
				if (!this.shotHappened)
				{
					abilitiesButtons.ShowPlayersAbilityButtons(this.match.playerOnBall);
					this.shotHappened = true;
				}
			}
			else if (this.shotHappened)
			{
				this.shotHappened = false;
			}
			if (this.IsFreeBall())
			{
				if (!this.freeBallTransition)
				{
					abilitiesButtons.ShowPlayersAbilityButtons(this.match.playerOnBall);
					this.freeBallTransition = true;
				}
			}
			else if (this.freeBallTransition)
			{
				this.freeBallTransition = false;
			}
			if (this.IsInShootPause())
			{
				if (!this.shotPaused)
				{
					abilitiesButtons.ShowPlayersAbilityButtons(this.match.playerOnBall);
					this.shotPaused = true;
				}
			}
			else if (this.shotPaused)
			{
				this.shotPaused = false;
			}
		}
	}
	//----------------------------------------------

	//----------------GKCAM-------------
	private void SwitchToDefaultCamera()
    {
        StartCoroutine(SwitchAfterDelay());
    }

    private IEnumerator SwitchAfterDelay()
    {
        yield return new WaitForSeconds(1F);
    }
	//----------------------

	//--------PlayerScale---------
	void AdjustPlayerScales(float scale)
	{
		// Uniform scale is applied to child 0 of each keeper and of every non-null outfield entry;
		// null slots are skipped.
		team1Keeper.transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
		team2Keeper.transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
		for (int l = 0; l < this.team1Players.Length; l++)
		{
			if (this.team1Players[l] != null)
			{
				this.team1Players[l].transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
			}
		}
		for (int l = 0; l < this.team2Players.Length; l++)
		{
			if (this.team2Players[l] != null)
			{
				this.team2Players[l].transform.GetChild(0).localScale = new Vector3(scale, scale, scale);
			}
		}
	}
	//-----------------------
	//---------------------------------------------
}
