/*
 * Models the ball, which is either in free flight along a p3d trajectory or attached to a holding
 * player. While it is held, its position is taken from that player's position and facing.
 * saveState and loadState move this data to and from a cBallState, recording the holder as a team
 * key plus a player number. prepareNextState rebases the trajectory at a tick boundary, taking the
 * possession player's motion and then clearing match.possessionPlayer. kick installs a new
 * trajectory and precomputes its curve sections when they are missing, and calcAngvel derives the
 * spin from the current force.
 */
#region Usings
using System;
using Random = UnityEngine.Random;
using UnityEngine;

#endregion

public class cBall
{
  #region Variables

  public p3d movement;
  public cPlayer player;
  public float playerZPos0;
  public float playerZPos1;
  public float startTime;
  public v3d startVelocity;
  public v3d startPosition;
  public v3d[] posList;
  public int posListLength;
  public cSoccerEngine soccerEngine;
  #endregion
  #region Initialization
  //| Constructor
  //|
  public cBall(cSoccerEngine soccerEngine)
  {
    this.soccerEngine = soccerEngine;
    // The 6000 position slots are allocated once here so they can be reused rather than created
    // again.
    posList = new v3d[6000];
    for (int i = 0; i < 6000; i++)
    {
      posList[i] = new v3d();
    }

    movement = new p3d(new v3d(), new v3d());
    player = null;
    playerZPos0 = 0F;
    playerZPos1 = 0F;
  }

  //| Initialize State
  //|
  public void initState()
  {
    startVelocity = new v3d();
    startPosition = new v3d();

    processKickOff();
  }

  //| Save the Ball State
  //|
  public cBallState saveState(cBallState oldState = null)
  {
    cBallState newState = oldState;
    if (oldState == null)
    {
      newState = new cBallState();
    }
    newState.movement = p3d.serialize(movement, newState.movement);
    // An empty team string means the ball has no holder, and loadState tests for exactly this
    // value before looking up a player.
    string _team = string.Empty;
    int _playerNum = 0;
    if (player != null)
    {
      // homeAway is stored because loadState uses it as the key into match.teams.
      _team = player.team.homeAway;
      _playerNum = player.playerNum;
    }

    newState.team = _team;
    newState.playerNum = _playerNum;
    newState.zpos0 = playerZPos0;
    newState.zpos1 = playerZPos1;
    return newState;
  }

  //| Load the Ball State
  //|
  public void loadState(cBallState state)
  {
    movement = p3d.deserialize(state.movement);
    startVelocity = movement.velocity(0F);
    startPosition = movement.position(0F);
    player = null;
    if (state.team != string.Empty)
    {
      player = soccerEngine.match.teams[state.team].players[state.playerNum];
    }

    playerZPos0 = state.zpos0;
    playerZPos1 = state.zpos1;
  }

  /// <summary>
  /// Returns the initial position stored in the state's movement as the same object, not a copy.
  /// </summary>
  public v3d posFromMatchState(cState state)
  {
    cBallState ball = state.ball;
    p3dState movement1 = ball.movement;
    v3d position = null;

    position = movement1.vInitPosition;
    return position;
  }

  public v3d velFromMatchState(cState state)
  {
    cBallState ball = state.ball;
    p3dState movement1 = ball.movement;
    v3d velocity = null;

    velocity = movement1.vInitVelocity;
    return velocity;
  }

  #endregion
  #region Tick
  public void prepareNextState(float nextStateInterval)
  {
    // The position and velocity at the end of the interval become the new starting point, so the
    // next trajectory starts from time 0.
    v3d _position = movement.position(nextStateInterval);
    v3d _velocity = movement.velocity(nextStateInterval);
    cPlayer clientTouch = soccerEngine.match.possessionPlayer;
    if (clientTouch != null)
    {
      _position = clientTouch.getPosition(nextStateInterval);
      _velocity = clientTouch.getVelocity(nextStateInterval);
      // Clearing possessionPlayer means the player's motion replaces the ball's motion for one
      // tick only.
      soccerEngine.match.possessionPlayer = null;
    }

    // The new p3d is built from only a position and a velocity, so any precomputed curve sections
    // from the previous kick are dropped.
    movement = new p3d(_position, _velocity);
    startVelocity = movement.velocity(0F);
    startPosition = movement.position(0F);
  }

  public float getStartTime()
  {
    return startTime;
  }
  #endregion

  /// Getters/Setters
  #region Get Position
  //| Get Position of Ball at a specified time
  //|
  public v3d getPosition(float interval = 0F)
  {
    cMatch match = soccerEngine.match;
    if (player != null)
    {
      v3d position = player.getPosition(interval);
      player.clampToPitch(position);
      float angle = player.getRotation(interval);
      // The held ball sits 1 unit ahead of the player along their rotation; for example, an angle
      // of 0 puts it at x + 1 with y unchanged.
      position.vx = position.vx + 1F * Mathf.Cos(angle);
      position.vy = position.vy + 1F * Mathf.Sin(angle);
      if (interval > 0F && match.nextStateTime > 0F)
      {
        float nextStateInterval = interval / (match.nextStateTime - match.time);
      }

      return position;
    }

    v3d ballPos = movement.position(interval);
    // A free ball beyond |x| 51.9 that is wider than half the goal width and higher than the goal
    // is pulled back to the line; for example, x = -53 becomes -51.9.
    if (Mathf.Abs(ballPos.vx) > 51.9F && Mathf.Abs(ballPos.vy) > (soccerEngine.goalSize[1].vy * 0.5F) && ballPos.vz > soccerEngine.goalSize[1].vz)
    {
      ballPos.vx = Mathf.Sign(ballPos.vx) * 51.9F;
    }

    return ballPos;
  }

  //| Get Velocity of Ball at a specified time
  //|
  public v3d getVelocity(float interval)
  {
    if (player != null)
    {
      return player.getVelocity(interval);
    }

    return movement.velocity(interval);
  }
  #endregion

  /// Setters/Actions
  #region Kickoff Event
  //| Initialize All Ball Vars and change store location, direction, 
  //| location, and rotation
  //|
  public void processKickOff()
  {
    move(new v3d());
  }

  //| Initialize All Ball Vars, Pass to Movement Quaternion for Calculation
  //|
  public void kick(p3d projectile, bool checkGoal = false, bool checkSides = false)
  {
    // Sections are only computed when the projectile has none, so a pre-built projectile keeps its
    // existing curve.
    if (projectile.curveSections.Count == 0 || projectile.numSections == 0)
    {
      projectile.preCalcSections(soccerEngine, checkGoal, checkSides);
    }

    movement = projectile;
    startTime = soccerEngine.match.time;
  }

  //| Teleport to a location
  //|
  public void move(v3d v)
  {
    // Cloning stops later changes to the caller's vector from moving the ball.
    movement = new p3d(v3d.clone(v), new v3d());
  }

  //| Stop the ball as if a player is holding it
  //|
  public void stop()
  {
    v3d vload = getPosition();
    // Forcing z to 0 puts the stopped ball on the ground with zero velocity.
    vload.vz = 0F;

    movement = new p3d(vload, new v3d());
  }

  #endregion

  #region Calculatations
  //| Determines new force vector to deflect ball- Used for ball curve
  //|
  public v3d getCurlVec(v3d vDirection, float speed, float d, float angle)
  {
    float fCA = (float)Math.PI / 2;
    // Rotating the direction by -π/2 in the XY plane gives a horizontal sideways axis, which is
    // then flattened, normalised and scaled by the acceleration needed for the given distance and
    // angle.
    v3d vCurl = v3d.rotateXY(vDirection, -fCA, true);
    v3d.flattenZ(vCurl);
    v3d.normalize(vCurl);
    float accel = v3d.angleToAccel(new v3d(speed, 0F, 0F), d, angle);
    v3d.scale(vCurl, accel);
    return vCurl;
  }

  //| Net Velocities and Forces to get Angular Velocity (Calculate Spin)
  //|
  public v3d angVel = new v3d(0F, 0F, 0F);

  public void calcAngvel(float time)
  
  {
    if (player == null)
    {
      v3d fV = movement.getForce(time);
      if (fV.vx == 0F && fV.vy == 0F)
      {
        // A force with no horizontal part that is either zero or within 0.1 of -10 on z counts as
        // plain flight, so spin is taken as the up axis crossed with the velocity; any other force
        // uses the curl spin.
        if (fV.vz == 0F || Mathf.Abs(fV.vz + 10F) < 0.1F)
        {
          angVel = v3d.cross(new v3d(0F, 0F, 1F), getVelocity(time));
        }
        else
        {
          angVel = movement.getCurlAngvel(time);
        }
      }
      else
      {
        angVel = movement.getCurlAngvel(time);
      }

      // The spin is reduced to 30% of the computed value.
      v3d.scale(angVel, 0.3F);
    }
    else
    {
      // A held ball has no spin.
      angVel = new v3d(0F, 0F, 0F);
    }
  }

  #endregion
}
