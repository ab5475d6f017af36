/*
 * Plans player motion as cRun objects: runs to a point at a given speed, runs that must arrive at
 * a given time, following runs, still runs and runs to or from the pitch edge. moveTo and
 * moveToTime each split a run into two constant-acceleration sections: a first one that combines
 * forward acceleration with a sideways correction, and a second one that keeps only the part still
 * active. v3d calls that pass false change their first vector in place, and calls that pass true
 * return a new one. Instance members use the engine given to the constructor for random numbers
 * and place lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMovement 
{

	public float walkSpeed;
	public float jogSpeed;
	public float sprintSpeed;
	public float[] walkRange;
	public float[] jogRange;
	public float[] sprintRange;

	public cSoccerEngine soccerEngine;


	/// <summary>
	/// Each band is bounded by midpoints between neighbouring speeds. With walk 2, jog 6 and sprint
	/// 12 this gives walk 1 to 4, jog 4 to 9 and sprint 9 to 12.
	/// </summary>
	public cMovement(cSoccerEngine soccerEngine) {
		this.soccerEngine = soccerEngine;
		walkSpeed = cMatchSetup.movements ["walk"];
		jogSpeed = cMatchSetup.movements ["jog"];
		sprintSpeed = cMatchSetup.movements ["sprint"];
		walkRange = new float[]{walkSpeed / 2, walkSpeed + (jogSpeed - walkSpeed) / 2};
		jogRange = new float[]{walkSpeed + (jogSpeed - walkSpeed) / 2, jogSpeed + (sprintSpeed - jogSpeed) / 2};
		sprintRange = new float[]{jogSpeed + (sprintSpeed - jogSpeed) / 2, sprintSpeed};
	}

	public float randSpeed(string type) {
		// Any type other than walk, jog or sprint gets this fixed speed of 4.
		float speed = 4;
		if (type == "walk") {
			speed = soccerEngine.rand.minMax (walkRange [0], walkRange [1]);
		} else if (type == "jog") {
			speed = soccerEngine.rand.minMax (jogRange [0], jogRange [1]);
		} else if (type == "sprint") {
			speed = soccerEngine.rand.minMax (sprintRange [0], sprintRange [1]);
		}
		return speed;
	}

	/// <summary>
	/// Projects the current velocity onto the direction of travel, then finds Ta, the time needed
	/// to reach speed at acceleration a. If the distance covered while accelerating is shorter than
	/// d, the remaining distance is added at full speed; otherwise it solves d = Vi*t + a*t*t/2.
	/// Example from rest with speed 6 and a 3: Ta is 2 and covers 6 m, so d 10 gives 2 + 4/6, about
	/// 2.67 s, and d 1.5 gives 1 s. vFrom and vTo must differ, since the direction is scaled by
	/// 1/d.
	/// </summary>
	public float arrivalTime(v3d vFrom, v3d vTo, v3d vel, float speed,float a) {
		v3d vDif = v3d.sub (vTo, vFrom, true);
		float d = v3d.length (vDif);
		v3d.scale (vDif, 1 / d, false);
		float Vi = v3d.dot (vel, vDif);
		float Vp = speed;
		float Ta = (Vp - Vi) / a;
		float Ad = Vi * Ta + 0.5f * a * Ta * Ta;
		if (Ad < d) {
			return Ta + (d - Ad) / Vp;
		} else {
			return (-Vi + Mathf.Sqrt(Vi*Vi+2*a*d))/a ;
		}
	}

	//acceleration in m/s^2
	/* Run */
	public static cRun moveTo(v3d vFrom, v3d vTo, v3d vel, float speed, float acc) {
		// When there is no usable velocity, the start velocity becomes the unit vector towards the
		// target, so the runner starts at 1 along the path.
		v3d destDirection = v3d.sub (vTo, vFrom, true);
		if (vel == null || v3d.length(vel)<0.0000001f) {
			vel = v3d.normalize (destDirection, true);
		}

		float distance = v3d.length (destDirection);
		if (distance > 0) {
			v3d.scale (destDirection, 1 / distance, false);
		} else {
			destDirection = v3d.normalize (vel, true);
		}
		float Vi = v3d.dot (vel, destDirection);
		float Vp = speed;
		float Ta = (Vp - Vi) / acc;

		// A negative Ta means the runner is already faster than speed; flipping the signs of both
		// Ta and acc turns acceleration into braking over a positive time.
		if (Ta < 0) {
			Ta *= -1;
			acc *= -1;
		}
		v3d vVel = v3d.scale(destDirection,acc,true);
		float Ad = Ta * Vi + 0.5f * acc * Ta * Ta;
		float Tat = 0;

		// A speed of 0 takes this branch, so only Ta is used and nothing is divided by speed.
		if (Ad < distance || speed==0) {
			Tat = Ta;
			if (speed>0) {
				Tat +=(distance-Ad)/speed;
			}
		} else {
			Tat =(-Vi + Mathf.Sqrt(Vi*Vi + 2*acc*distance))/acc ;
		}
		// The total time is kept at 0.01 s or more, because -2/Tat below divides by it.
		if (Tat<0.01f) {
			Tat = 0.01f;
		}

		v3d vaSlow = null;

		float Tt = 0;

		v3d vChangeVelocity = v3d.sub (vel, v3d.scale (destDirection, Vi, true), true);
		float vChangeVelocityLength = v3d.length (vChangeVelocity);
		float B = -7;
		float A = -vChangeVelocityLength / B / Tat;
		float C = 0;
		if (A > 0.01f && A < 0) {
			C = 1 - Mathf.Sqrt (1 - 2 * A);
			C *= Tat;
			v3d.normalize (vChangeVelocity, false);
			v3d.scale (vChangeVelocity, B, false);
		} else {
			// The sideways part of the start velocity becomes an acceleration of -2/Tat times
			// itself, lasting C = Tat/2, so it reaches zero halfway through the run. For example,
			// 1 m/s sideways with Tat 2 gives -1 m/s² for 1 s.
			v3d.scale (vChangeVelocity,-2/Tat, false);
			C = Tat * 0.5f;
		}
		// Splits the run at whichever of C and Ta ends first. The second section keeps the
		// sideways acceleration if C is later, or the forward acceleration if Ta is later, for the
		// remaining Tt.
		if (C > Ta) {
			vaSlow = vChangeVelocity;
			Tt = C - Ta;
		} else {
			// Cloned because vVel is changed in place by the following add; without the copy, the
			// second section would also carry the sideways part.
			vaSlow = v3d.clone (vVel);
			Tt = Ta - C;
			Ta = C;
		}
		v3d.add (vVel,vChangeVelocity, false);
		cRun run = new cRun (vFrom, vel, Tat, vVel);

		v3d vMove = v3d.clone (vFrom);
		v3d vUpdVel = v3d.clone(vel);
		float sectionTime = Ta;
		// Constant-acceleration step: the position gets a*t*t/2 plus the velocity at the start of
		// the section, so vUpdVel is advanced only after both position terms.
		v3d.add (vMove,v3d.scale (vVel, sectionTime * sectionTime * 0.5f, true), false);
		v3d.add (vMove,v3d.scale (vUpdVel,sectionTime, true), false);
		v3d.add (vUpdVel,v3d.scale (vVel,sectionTime, true), false);

		// The end state of the first section is cloned because vMove and vUpdVel keep changing.
		// The second call passes Tt + Ta, the time counted from the start of the run, with zero
		// acceleration afterwards.
		cRun.addSection(run, sectionTime, v3d.clone(vMove), v3d.clone(vUpdVel), vaSlow);

		sectionTime = Tt;
		v3d.add (vMove, v3d.scale (vaSlow, sectionTime * sectionTime * 0.5f, true), false);
		v3d.add (vMove, v3d.scale (vUpdVel,sectionTime, true), false);
		v3d.add (vUpdVel,v3d.scale (vaSlow,sectionTime, true), false);
		cRun.addSection (run,sectionTime + Ta, vMove, vUpdVel, new v3d(0, 0, 0));
		return run;
	}

	/* Run */
	public static cRun moveToTime(v3d vFrom, v3d vTo, v3d vel, float a, float t) {
		// Like moveTo, but the arrival time t is fixed and the acceleration is solved for; when
		// the target is reached early, there is a hold section instead.
		v3d destDirection = v3d.sub (vTo, vFrom, true);

		float d = v3d.length (destDirection);
		if (d > 0) {
			v3d.scale (destDirection, 1 / d, false);
		} else  {
			destDirection = v3d.normalize (vel,true);
		}
		float Vi = v3d.dot (vel, destDirection);
		float Vp = a * t;
		float Tx = t;
		bool hasHold = false;
		// If accelerating at a for all of t would not reach d, or the current speed alone already
		// passes it, a is reset so that Vi*t + a*t*t/2 = d exactly. For example, d 10, Vi 0, t 2
		// and a 3 give a = 5. Otherwise the runner accelerates for Tx and then holds speed: with a
		// 10, Tx is 2 - sqrt(2), about 0.59 s.
		if (t * (0.5f * Vp + Vi) <= d || Vi * t > d) {
			a = 2 * (d - Vi * t) / (t * t);
		} else {
			Tx = t - Mathf.Sqrt (t * t - 2 * (d - Vi * t) / a);
			hasHold = true;
		}
		// Only an upper limit is applied; a negative a from the overshoot case passes through
		// unchanged.
		if (a > 30) {
			a = 30f;
		}

		v3d vACc = v3d.scale (destDirection, a, true);
		v3d vChangeVelocity = v3d.sub(vel, v3d.scale (destDirection, Vi, true), true);
		// The sideways velocity is turned into an acceleration of -3/t times itself; Tt, set to
		// 0.4 t, decides where the two sections split.
		v3d.scale (vChangeVelocity, -3 / t, false);

		float Tt = t * 0.4f;
		v3d vaSlow = null;
		float TCalc = 0;

		if (Tt > Tx) {
			vaSlow = vChangeVelocity;
			TCalc = Tt - Tx;
		} else {
			vaSlow = v3d.clone (vACc);
			TCalc = Tx - Tt;
			Tx = Tt;
		}
		v3d.add (vACc,vChangeVelocity, false);
		cRun run = new cRun(vFrom, vel, t, vACc);

		v3d vMove = v3d.clone (vFrom);
		v3d vUpdVel = v3d.clone (vel);
		float sectionTime = Tx;
		v3d.add (vMove, v3d.scale (vACc, sectionTime * sectionTime * 0.5f, true), false);
		v3d.add (vMove, v3d.scale (vUpdVel, sectionTime, true), false);
		v3d.add (vUpdVel,v3d.scale (vACc, sectionTime, true), false);
		cRun.addSection (run, sectionTime, v3d.clone(vMove), v3d.clone(vUpdVel), vaSlow);
		// Without a hold phase, only the first section is added to the run.
		if (hasHold) {
			sectionTime = TCalc;
			v3d.add (vMove, v3d.scale(vaSlow,sectionTime * sectionTime * 0.5f, true), false);
			v3d.add (vMove, v3d.scale(vUpdVel,sectionTime, true), false);
			v3d.add (vUpdVel, v3d.scale(vaSlow,sectionTime, true), false);
			cRun.addSection (run,sectionTime + Tx, vMove, vUpdVel, new v3d(0, 0, 0));
		}
		return run;
	}

	/// <summary>
	/// When the start and end are exactly equal, this returns a 0.01 s still run at vTo instead of
	/// planning a move.
	/// </summary>
	public static cRun moveBySpeed(v3d vFrom, v3d vTo, float speed, v3d vVel, float accel) {
		cRun run = null;
		if (vFrom.vx == vTo.vx && vFrom.vy == vTo.vy && vFrom.vz == vTo.vz) {
			run = new cRun (vTo, new v3d (0, 0, 0), 0.01f, null);
		} else {
			run = moveTo (vFrom, vTo, vVel, speed, accel);
		}
		return run;
	}

	/// <summary>
	/// Both points are flattened with flattenZ before solving; cRun.addStop is then called with the
	/// requested time.
	/// </summary>
	public static cRun moveByTime(v3d vFrom, v3d vTo, float time, v3d vVel, float accel) {
		v3d vFromFlat = v3d.flattenZ(vFrom, true);
		v3d vToFlat = v3d.flattenZ(vTo, true);

		v3d vDif = v3d.sub (vToFlat, vFromFlat, true);

		cRun run = null;
		run = moveToTime (vFromFlat, vToFlat, vVel, accel, time);
		cRun.addStop (run, time);
		return run;
	}

	/// <summary>
	/// With followStartPos, the new run starts at that point using the source run's vel(0) as its
	/// velocity; otherwise it is a copy of the source run. The lag option must hold a boxed float,
	/// or the cast throws.
	/// </summary>
	public static cRun createFollowingRun(cRun run, Dictionary<string, object> options = null) {
		if (options == null) {
			options = new Dictionary<string, object> ();
		}

		cRun followRun = null;

		if (options.ContainsKey("followStartPos")) {
			v3d vTo = run.vel (0);
			followRun = new cRun ((v3d)options ["followStartPos"], vTo, 0, null);
		} else {
			followRun = cRun.copy (run, null);
		}

		if (options.ContainsKey ("lag")) {
			float lagTime = (float)options ["lag"];

			v3d vel = followRun.vel (0);
			v3d pos = cRun.position (followRun, 0);
			float speed = v3d.length (vel);
			float lag = speed;

			// The speed is reduced by lagTime while its direction is kept; for example, speed 5
			// with lag 1 gives 4 along the same heading.
			if (lag > lagTime) {
				float newSpeed = speed - lagTime;
				v3d.normalize (vel, false);
				v3d.scale (vel, newSpeed, false);
				followRun = new cRun (pos, vel, 0, null);
			}
			
		}

		return followRun;
	}

	/// <summary>
	/// Builds a constant-velocity run whose duration is distance over speed; for example, 12 m at
	/// speed 6 takes 2 s.
	/// </summary>
	public static cRun createRunFromTo(v3d vFrom, v3d vTo, float speed)
	{
		v3d dif = v3d.sub (vTo, vFrom, true);

		float dist = v3d.length (dif);
		v3d.normalize (dif, false);
		v3d.scale (dif, speed, false);
		float t = dist / speed;

		return new cRun (vFrom, dif, t, null);
	}

	public static cRun standStill(v3d pos, float t) {
		// A zero duration is replaced with 0.1 s, so the still run always lasts some time.
		if (t == 0) {
			t = 0.1f;
		}
		return new cRun(pos, new v3d(0, 0, 0), t, null);
	}

	/// <summary>
	/// The goal direction is turned into a side index that selects that side's bench or substitute
	/// entrance; tunnel is the same for both sides. Entering runs from the target to pos, leaving
	/// runs the other way, and both use the jog speed.
	/// </summary>
	public cRun leaveOrEnterPitch(v3d pos, string type, int goalDirection, float speed, bool enter) {
		v3d target = null;
		int homeAway = cGameutil.convertGoalDir (goalDirection, 0, 1);
		if (type == "tunnel") {
			target = soccerEngine.places.tunnel;
		} else if (type == "bench") {
			target = soccerEngine.places.bench[homeAway];
		} else {
			target = soccerEngine.places.subEntrance [homeAway];
		}
		cRun r = null;
		if (enter) {
			r = createRunFromTo (target, pos, cMatchSetup.movements ["jog"]);
		} else {
			r = createRunFromTo (pos, target, cMatchSetup.movements ["jog"]);
		}
		return r;
	}
}
