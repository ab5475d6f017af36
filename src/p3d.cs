using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one kicked ball's trajectory as a list of curve sections, each starting at section time t
/// with its own position, velocity and force. Positions and velocities are evaluated piecewise per
/// section.
/// </summary>
public class p3d {
	public v3d vInitPosition;
	public v3d vInitVelocity;
	public v3d vForce;
	public bool bounce;
	public int maxBounces;
	public float[] bounceRatios;
	public float friction;
	public float airFriction;
	public float frictionHeight;
	public float mass;
	public List<cCurveSection> curveSections;
	public int numSections;
	public float stop;

	//-------------------------------------------------------
	//	P R O J E C T I L E
	//-------------------------------------------------------

	public p3d (v3d pos, v3d vel) {

		// store initial conditions (position and velocity) to calculate curve for.
		vInitPosition = v3d.clone(pos);
		vInitVelocity = v3d.clone(vel);
		vForce = new v3d (0.0f, 0.0f, 0.0f);

		bounce 				= true;			// whether the projectile bounces

		maxBounces 			= 5;			// max numbers of bounces in the projectile
		bounceRatios		= new float[]{ 0.5f, 0.9f};		// how the velocity changes during each bounce..
															// [0] is the bounce value
															// [1] is the friction on surface value

		friction			= 0.1f;			// value of friction on contact with ground
		airFriction			= 0.1f;			// value of friction when bouncing (or calculating an initial velocity)

		frictionHeight		= 0.05f;		// the height at which friction is taken into account

		mass 				= 1.0f;			// the mass of the projectile
		
		curveSections 		= new List<cCurveSection>();
		numSections			= 0;
		stop 				= 0;

		createGlobals ();

		// special case where the balls starts on the ground and the velocity is downwards,
		// need to bounce the velocity so it will result in a curve.
		if (vInitPosition.vz <= 0.0f && vInitVelocity.vz < 0) {
			vInitVelocity = v3d.bounceZ (vInitVelocity);
			float vz = vInitVelocity.vz * bounceRatios [0];
			vInitVelocity.vz = 0;
			v3d.scale (vInitVelocity, bounceRatios [1]);
			vInitVelocity.vz = vz;
		}

	}

	public cCurveSection createCurveSection (float t, v3d pos, v3d vel, v3d force) {
		return new cCurveSection (t, pos, vel, force);
	}

	/// <summary>
	/// Values registered through configureGlobal override the constructor defaults, so they apply
	/// to every projectile created after registration, clones included.
	/// </summary>
	private void createGlobals () {
		if (globalProperties.ContainsKey ("bounce")) {
			bounce 			= (bool)globalProperties ["bounce"];
		}
		if (globalProperties.ContainsKey ("maxBounces")) {
			maxBounces 		= (int)globalProperties ["maxBounces"];
		}
		if (globalProperties.ContainsKey ("mass")) {
			mass 			= (float)globalProperties ["mass"];
		}
		if (globalProperties.ContainsKey ("bounceRatios")) {
			bounceRatios 	= (float[])globalProperties ["bounceRatios"];
		}
		if (globalProperties.ContainsKey ("friction")) {
			friction 		= (float)globalProperties ["friction"];
		}
		if (globalProperties.ContainsKey ("vForce")) {
			// vForce is cloned so that later addForce calls on this projectile never change the
			// shared global vector.
			vForce 		= v3d.clone((v3d)globalProperties ["vForce"]);
		}
	}

	//-------------------------------------------------------
	//	
	//		preCalcSections()
	//		
	//		calculates the future curves of the ball by taking into account bounces.
	//-------------------------------------------------------

	public void preCalcSections (cSoccerEngine soccerEngine, bool checkGoal = false, bool checkSides = false) {

		v3d normal 		= new v3d (0, 0, 0); // bounced normal
		float minRatio	= 1;
		float time 		= 0.0f; // time that the bounce occured

		// start time point at 0
		curveSections = new List<cCurveSection> ();
		curveSections.Add (createCurveSection (0.0f, vInitPosition, vInitVelocity, vForce));
		numSections = 1;

		// if force is upwards then no need for bounces
		if (vForce.vz >= 0) {
			return;
		}

		// find future positions for each bounce
		p3d clone 	= this.clone();
		// The clone carries the per-section state forward so this projectile's initial conditions
		// stay untouched.
		clone.setBounce (false);

		bool gotStop = false;
		bool goalPath = false;
		
		v3d newPos 	= null;
		v3d newVel 	= null;
		v3d newForce = null;
		v3d bounceNormal = null;

		float totalTime = 0.0f;
		float surfFriction = friction / mass;

		float airFric 		= airFriction / mass;
		float currentFriction 	= airFric;

		v3d point 			= null;
		v3d hitPoint		= null;

		float forceDecay 	= 0.01f;
		float crosbarX		= 52;
		float crosbarZ		= 39;

		float postY = 0,		// post Y position
			postZ = 0; 			// crossbar top

		for (int i = 0; i < maxBounces + 1; i ++) {

			float hitRatio 	= 0.9f; 	// ratio of how much energy the ball retains after a hit (velocity)
			bool hasStopped	= false;

			// project curve
			float force = clone.vForce.vz;
			float velZ 	= clone.vInitVelocity.vz;
			float initZ = clone.vInitPosition.vz;

			// time derivation from final velocity will be:
			// t = -velZ - sqrt(velZ^2 - 2 force initZ) / force

			if (initZ <= 0.0f && velZ == 0.0f) {
				// no time to calc

				float speed 	= v3d.getLengthXY(clone.vInitVelocity);
				// On the ground, speed decays as e^(-k t), so the roll ends when speed falls to
				// forceDecay: t = -ln(forceDecay / speed) / k. For example speed 1 and k = 0.1
				// gives about 46. A zero speed makes intersect infinite and dt clamps to 0.
				float intersect = forceDecay / speed;
				float dt 		= Mathf.Max (0.0f, -Mathf.Log (intersect) / surfFriction);
				time 			= dt;

			} else {

				// A start point slightly below ground is treated as ground level so the square
				// root argument stays non-negative.
				if (initZ < 0.0f ) {
					initZ = 0.0f;
				}

				float velSqr 	= Mathf.Sqrt( velZ * velZ - 2.0f * force * initZ ) / force;
				time 			= -velZ / force - velSqr;
			}


			// if stop time has been set then check it first
			if (stop > 0.0f && totalTime < stop) {

				// A set stop time cuts the section short: the ball is frozen at its stop position
				// with zero velocity and zero force.
				if (time <= 0 || totalTime + time > stop) {

					// calc new pos at stop time
					newPos 	= clone.position (stop - totalTime);
					newVel 	= new v3d (0, 0, 0);
					totalTime 	= stop;
					newForce 	= new v3d (0, 0, 0);

					clone.vInitPosition = newPos;
					clone.vInitVelocity	= newVel;

					hasStopped = true;
				}
			}

			// check for a hit
			if (! hasStopped) {

				minRatio = 1.0f;

				if (checkGoal) {
					// check if a goal is valid at this section

					if (time > 0) {
						
						v3d pos 	= clone.vInitPosition;
						point 	  	= clone.position (time);
						
						// set the position that the postcheck will occur on
						int ss 		= 1;
						if (pos.vx < 0) {
							ss 		= -1;
						}

						postZ 	  	= soccerEngine.goalSize [ss].vy;
						postY 	  	= soccerEngine.goalSize [ss].vz;

						// set up goal points
						float[,] gp = new float[,] {
							{crosbarX + 2.0f, 0, 0},
							{-1, 0, 0},
							
							{crosbarX, -postZ, 0},
							{0, 1, 0},

							{crosbarX, postZ, 0},
							{0, -1, 0},
						};

						// Mirrors the back plane and its normal for the goal at negative x.
						if (point.vx < 0) {
							gp[0, 0] *= -1;
							gp[1, 0] = 1;
						}

						if (gotStop ) {
							goalPath = true; // this means that if there is a stop and a goal involved.. its a goal
						}

						// check planar collisions on post faces
						for (int j = 0; j < 3; j ++) {
							v3d aa 		= new v3d (gp[j * 2, 0], gp[j * 2, 1], gp[j * 2, 2]);

							v3d bb 			= new v3d (gp[j * 2 + 1, 0], gp[j * 2 + 1, 1], gp[j * 2 + 1, 2]);

							p3d.intersectData hit = intersectGoalPlane (pos, point, aa, bb, postZ);
							if (hit != null && hit.t < minRatio ) {
								minRatio 	= hit.t;
								normal 		= bb;
								hitPoint	= hit.pos;

								goalPath 	= false;

								// A face hit keeps only 10% of the velocity, against the 90%
								// default.
								hitRatio 	= 0.1f;
							}
						}

						
						float pvel 		= clone.vForce.vz;
						float pvelX 	= clone.vInitVelocity.vz;
						float dy 		= postY - clone.vInitPosition.vz;
						if (pvelX > 0) {

							if( dy < 0 ) {
								dy 			= 0;
							}

							// Gives the time the ball comes back down to the crossbar height
							// postY, expressed as a fraction of the section time. It is only tried
							// while the ball is rising.
							float velSqr 	= Mathf.Sqrt (pvelX * pvelX + 2.0f * pvel * dy) / pvel;
							float t 		= (-pvelX / pvel + velSqr) / time;

							if (t >= 0 && t < minRatio) {
								v3d ppos 		= v3d.add (pos,  v3d.scale (v3d.sub (point, pos, true), t, false), true);
								if ( Mathf.Abs (ppos.vx) > crosbarX && Mathf.Abs (ppos.vy) <= postZ) {

									ppos.vz  = postY;

									minRatio = t;
									normal = new v3d (0, 0, -1);
									hitPoint = ppos;

									goalPath = false;
								}
							}
							
						}
					} // end goal section
				} else {

					// check for out of bounds around the pitch (sides and ends)
					if (time > 0 && minRatio == 1.0f) {

						point 	  	= clone.position (time);

						// sides
						if (Mathf.Abs (point.vx) > crosbarX || Mathf.Abs (point.vy) > crosbarZ) {

							// faces
							float[,] fp = new float[,] {
								// ends
								{crosbarX, 0, 0},
								{-1, 0, 0},
								
								{-crosbarX, 0, 0},
								{1, 0, 0},

								{0, -crosbarZ, 0},
								{0, 1, 0},

								{0, crosbarZ, 0},
								{0, -1, 0},
							};

							if (gotStop ) {
								goalPath = true; 
							}

							// check planar collisions on goal face of the goalpost
							int ss 	= 1;
							if (point.vx < 0) {
								ss 	= -1;
							}

							
							postZ 	= soccerEngine.goalSize [ss].vy;

							for (int j = 0; j < 4; j ++) {
								v3d aa 			= new v3d (fp[j * 2, 0], fp[j * 2, 1], fp[j * 2, 2]);
								
								v3d bb 			= new v3d (fp[j * 2 + 1, 0], fp[j * 2 + 1, 1], fp[j * 2 + 1, 2]);

								p3d.intersectData hit = intersectSidePlane (clone.vInitPosition, point, aa, bb);


								// ignore
								if ( hit != null) {
									// Side-plane hits within the goal mouth's half-width are
									// dropped so the ball can cross the goal line there.
									if (Mathf.Abs (hit.pos.vy) < postZ) {
										hit 	= null;
									}
								}

								if (hit != null && hit.t < minRatio ) {
									minRatio 	= hit.t;
									normal 		= bb;
									hitPoint	= hit.pos;

									goalPath 	= false;
								}
							}
						}

						
					}
				}

				// Checked only after the hit tests, because those tests also require time > 0.
				if (time <= 0) {
					break;
				}

				// now project to this time
				if (minRatio < 1.0f) {

					if (clone.vInitVelocity.vz == 0 && clone.vInitPosition.vz == 0) {
						currentFriction = surfFriction;
					}

					float nvel 		= v3d.getLengthXY (clone.vInitVelocity);
					float dd 		= v3d.getLengthXY (v3d.sub (clone.vInitPosition, hitPoint, true));
					float intersect = 1.0f - dd * currentFriction / nvel;
					
					if ( intersect > 0.00001f) {
						float rate 		= -Mathf.Log(intersect);
						time 			= rate / currentFriction;
						
						// calc new velocity
						newVel 	= clone.velocity (time);
						float nv = v3d.dot (normal, newVel);
						// Reflects the velocity about the hit plane, v - 2 (n . v) n, then damps
						// it by hitRatio.
						newVel = v3d.add (newVel, v3d.scale (normal, -nv * 2.0f, false), true);

						v3d.scale (newVel, hitRatio);

					} else {
						minRatio = 1.0f;
					}
					
				}
				
				if (minRatio >= 1.0f) {
					
					if(gotStop ) {
						newVel = clone.velocity (time);
					} else {
						
						newVel 	= clone.velocity (time);
						newVel 	= v3d.bounceZ (newVel);
						
						// make sure that velocity goes straight upwards (if its close to the max bounce)
						float vz = newVel.vz * clone.bounceRatios[0];
						newVel.vz = 0;
						v3d.scale (newVel, clone.bounceRatios[1], false);
						newVel.vz = vz;
					}
				}

				
				// calc new pos between bounce points
				newPos 	= clone.position (time);

				clone.vInitPosition = newPos;
				clone.vInitVelocity	= newVel;

				// check for last bounce - will force the ball to stay on the ground
				
				float ffHeight = clone.maxHeight ();
				// On the last allowed bounce, or when the next arc would stay below
				// frictionHeight, the ball is pinned to the ground and switches to surface
				// friction.
				if ( i == maxBounces || (ffHeight < frictionHeight && newPos.vz < frictionHeight) )
				{
					newVel.vz = 0;
					newPos.vz = 0;
					currentFriction = surfFriction;


					if (stop == 0 || stop < totalTime) {
						gotStop = true;	
					}
					
				}

				newForce = v3d.clone (clone.vForce);

				// Zero vertical force together with zero z marks the section as rolling, which
				// position() and velocity() test for.
				if (newPos.vz <= 0 && newVel.vz <= 0) {
					newForce.vz = 0;
				}
				
				totalTime += time;
				
			} // end !hasStopped
			
			curveSections.Add (createCurveSection (totalTime, newPos, newVel, newForce));
			numSections ++;

			// A stop detected while a goal face was crossed without a hit ends the prediction: the
			// ball is treated as in the goal.
			if( gotStop && goalPath) {
				break;
			}

		}

	}

	/// <summary>
	/// Always builds a fresh p3dState; oldData is replaced. All vectors are cloned so the state
	/// shares nothing with the projectile.
	/// </summary>
	public static p3dState serialize (p3d projectile, p3dState oldData) {

		// convert a projectile object to a data objects
		// example: we need to send the object info over the network
		
		p3dState data = oldData;
		
		data = new p3dState ();
		data.curveSections = new List<cCurveSection> ();
		
		data.vInitPosition = v3d.clone(projectile.vInitPosition);
		data.vInitVelocity = v3d.clone(projectile.vInitVelocity);
		data.vForce = v3d.clone(projectile.vForce);
		
		data.bounce = projectile.bounce;
		
		data.maxBounces = projectile.maxBounces;
		data.bounceRatios = new float[]{projectile.bounceRatios[0], projectile.bounceRatios[1]};
		data.friction = projectile.friction;
		data.airFriction = projectile.airFriction;
		data.frictionHeight = projectile.frictionHeight;
		data.mass = projectile.mass;
		
		data.stop = projectile.stop;
		data.numSections = projectile.numSections;
		
		int count = projectile.numSections;
		int dataCount = 0;
		for (int j = 0; j < count; j ++) {
			cCurveSection section 	= projectile.curveSections[j];
			
			if (j > dataCount -1) {
				data.curveSections.Add (new cCurveSection (section.t, v3d.clone(section.pos), v3d.clone(section.vel), v3d.clone(section.force)));
			} else {
				data.curveSections[j].t 		= section.t;
				data.curveSections[j].pos 	= v3d.clone(section.pos);
				data.curveSections[j].vel 	= v3d.clone(section.vel);
				data.curveSections[j].force 	= v3d.clone(section.force);
			}
		}
		
		return data;
	}

	/// <summary>
	/// Runs the constructor first, so the start-on-ground bounce adjustment and the globals are
	/// applied before the saved fields overwrite them. The sections are appended after the
	/// constructor's empty list; preCalcSections is not re-run.
	/// </summary>
	public static p3d deserialize (p3dState data ) {

		// rebuild projectile object from data object
		p3d projectile = new p3d (data.vInitPosition, data.vInitVelocity);

		projectile.vForce 	= data.vForce;

		projectile.setBounce (data.bounce);
		projectile.setMaxBounces (data.maxBounces);
		projectile.setBounceRatios (new float[]{data.bounceRatios [0], data.bounceRatios [1]});
		projectile.setFriction (data.friction, data.frictionHeight);
		projectile.setAirFriction (data.airFriction);
		projectile.setMass (data.mass);

		int count = data.numSections;
		projectile.numSections = count;

		for (int j = 0; j < count; j ++) {
			cCurveSection section = data.curveSections[j];
			projectile.curveSections.Add (projectile.createCurveSection(section.t, section.pos, section.vel, section.force));
			
		} 

		projectile.addStop (data.stop);

		return projectile;

	}

	/// <summary>
	/// Affects every p3d constructed afterwards, not ones already built.
	/// </summary>
	public static void configureGlobal(string property, object value)
	{
        if (!globalProperties.ContainsKey(property))
        {
            globalProperties.Add(property, value);
        }
        else
        {
            globalProperties[property] = value;
        }
	}

	public static Dictionary<string, object> globalProperties = new Dictionary<string, object>();

	public p3d clone() {

		p3d projectile = new p3d (v3d.clone (vInitPosition), v3d.clone (vInitVelocity));
		// vForce is shared by reference with this projectile, and bounceRatios below is shared
		// too.
		projectile.vForce		= vForce;

		projectile.setBounce (bounce);
		projectile.setMaxBounces (maxBounces);
		projectile.setBounceRatios (bounceRatios);
		projectile.setFriction (friction, frictionHeight);
		projectile.setAirFriction (airFriction);
		projectile.setMass (mass);
		return projectile;
	}

	public void setBounceRatios (float[] ratios) {
		bounceRatios = ratios;
	}

	public void setInitPosition (v3d pos) {
		vInitPosition = pos;
	}

	public void setInitVelocity (v3d vel) {
		vInitVelocity = vel;
	}

	public void addForce (v3d force) {
		v3d.add (vForce, force);
	}

	public void addStop (float time) {
		stop = time;
	}

	/// <summary>
	/// A height of 0 keeps the current frictionHeight, so 0 cannot be set through this method.
	/// </summary>
	public void setFriction (float fric, float height = 0.0f) {
		friction 	= fric;
		if (height != 0.0f) {
			frictionHeight 	= height;
		}
	}

	public void setAirFriction (float friction) {
		airFriction = friction;
	}

	public void setMass (float m) {
		mass = m;
	}

	//-------------------------------------------------------
	//	setVelocity
	//-------------------------------------------------------

	public void setVelocity (v3d vel) {
		vInitVelocity = vel;
	}

	//-------------------------------------------------------
	//	setBounce
	//-------------------------------------------------------

	public void setBounce (bool b) {
		bounce = b;
	}

	//-------------------------------------------------------
	//	setMaxBounces
	//-------------------------------------------------------

	public void setMaxBounces (int max) {
		maxBounces = max;
	}

	//-------------------------------------------------------
	//	getSectionIndexAtTime
	//-------------------------------------------------------

	// funtion gets the section that a time is in.
	// each time section will then have its own calculation
	// to represent the complete curve.
	public int getSectionIndexAtTime (float t) {

		int index 		= -1;
		for (int i = 0; i < numSections; i ++) {
			index = i;
			if ( i == numSections - 1 || t < curveSections[i + 1].t) {
				break;
			}
		}

		return index;
	}

	//-------------------------------------------------------
	//	useSectionAtTime
	//-------------------------------------------------------

	// function gets the section that a time is in, 
	// returns null if its not in a section
	public cCurveSection useSectionAtTime(float t) {
		
		cCurveSection section 		= null;
		int index 					= getSectionIndexAtTime (t);
		
		if (index != -1) {
			section 				= curveSections [index];
		}
		
		return section;
	}

	public v3d getCurlAngvel (float t) {

		int sectionIdx 	= getSectionIndexAtTime (t);

		// Only the launch section gets spin from force; later sections get a spin axis
		// perpendicular to the velocity around vertical.
		if (sectionIdx != 0) {
			return v3d.cross(new v3d (0, 0, 1), velocity (t), true);
		}

		cCurveSection section 	= curveSections [sectionIdx];

		// v = velocity

		// F = axis of force (eg. up -> 0, 0, 1);

		// C  = cross(F, v)


		v3d v 	= section.vel;
		v3d F 	= v3d.clone (section.force);
		// Adds 10 to the vertical component so the spin axis stays tilted even when there is no
		// vertical force.
		F.vz 	+= 10;

		v3d C 	= v3d.cross (F, v, true);

		return v3d.scale(C, 0.5f);
	}

	/// <summary>
	/// t is absolute time from launch; it is converted to time within its section before
	/// evaluating.
	/// </summary>
	public v3d position (float t) {

		// if time is 0
		if (t == 0) {
			float vz = vInitPosition.vz;
			if (vz < 0) {
				vz = 0;
			}
			return new v3d (vInitPosition.vx, vInitPosition.vy, vz);
		}

		cCurveSection section 		= useSectionAtTime (t);
		
		float x 	= 0, 
			y 		= 0,
			z 		= 0;
		
		if(section != null) {
			t -= section.t;
		} else {
			//	 no section so make one up using an initial velocity calc
			section = createCurveSection (0.0f, vInitPosition, vInitVelocity, vForce);
		}
		
		float t2;
		
		v3d pos 		= section.pos;
		v3d vel 		= section.vel;
		v3d force 		= section.force;

		if ( Mathf.Abs(pos.vz) < 0.0001f && Mathf.Abs(vel.vz) < 0.0001f && force.vz <= 0 ) {

			// Exponential drag: distance = (m / k)(1 - e^(-k t / m)). For example m = 1, k = 0.1
			// and t = 10 gives 10 * (1 - e^-1), about 6.32.
			float decay 	=  mass / friction * (1 - Mathf.Pow(Mathf.Exp (1.0f),  -(friction / mass) * t));
			
			x 		= pos.vx + vel.vx * decay;
			y 		= pos.vy + vel.vy * decay;
			z 		= 0;
			
		} else {
			
			t2 			= t * t ;
			
			// The horizontal components use drag-decayed time while z uses plain ballistic time,
			// so drag never changes arc height or landing time.
			float decay 	=  mass / airFriction * (1 - Mathf.Pow(Mathf.Exp (1.0f),  -(airFriction / mass) * t));
			float decay2 	= decay * decay;
			
			x 		= pos.vx + vel.vx * decay + 0.5f * force.vx * decay2;
			y 		= pos.vy + vel.vy * decay + 0.5f * force.vy * decay2;
			z 		= pos.vz + vel.vz * t + 0.5f * force.vz * t2;
		}

		return new v3d (x, y, z);
	}

	//-------------------------------------------------------
	// getForce
	//-------------------------------------------------------

	public v3d getForce (float t) {
		cCurveSection section 		= useSectionAtTime (t);
		
		if(section == null) {
			return new v3d (0, 0, 0);
		}

		return section.force;
	}

	public v3d velocity (float t) {
		
		cCurveSection section 		= useSectionAtTime (t);
		
		float vX 	= 0, 
			vY 		= 0,
			vZ 		= 0;
		
		if(section != null) {
			t -= section.t;
		} else {
			//	no section so make one up using an initial velocity calc
			section 					= createCurveSection (0.0f, vInitPosition, vInitVelocity, vForce);
		}
		
		// Rolling is tested with exact zeros here but with a 0.0001 tolerance in position().
		if ( section.pos.vz == 0 && section.vel.vz == 0 && section.force.vz <= 0) {
			if (friction > 0 && mass > 0) {
				float e = Mathf.Pow(Mathf.Exp (1.0f),  -(friction / mass) * t);
				vX = e * section.vel.vx;
				vY = e * section.vel.vy;
			} else {
				vX = section.vel.vx;
				vY = section.vel.vy;
			}

			vZ = 0;
		} else {
			
			float e 	= Mathf.Pow(Mathf.Exp (1.0f),  -(airFriction / mass) * t);
			
			vX 		= section.vel.vx * e + (section.force.vx * e);
			vY 		= section.vel.vy * e + (section.force.vy * e);
			vZ 		= section.vel.vz + (section.force.vz * t);
		}
		
		return new v3d (vX, vY, vZ);
	}

	/// <summary>
	/// Gives the apex height above the start: vz^2 / (2g), with g = -vForce.vz. It returns 0 when
	/// the force is not downward.
	/// </summary>
	public float maxHeight () {

		float height 		= vInitVelocity.vz * vInitVelocity.vz;
		float force 		= 2 * -vForce.vz;
		float actualHeight 	= 0;

		if ( force > 0) {
			actualHeight = height / force;
		}

		return actualHeight;
	}
	

	//-------------------------------------------------------
	// setVelocityXY
	//-------------------------------------------------------

	public void setVelocityXY (float speed) {
		v3d.setLengthXY (vInitVelocity, speed);
	}

	//-------------------------------------------------------
	// p3d_getVelocityXY
	//-------------------------------------------------------

	public float p3d_getVelocityXY () {
		return v3d.getLengthXY(vInitVelocity);
	}

	//-------------------------------------------------------
	// 	genPoints
	//-------------------------------------------------------
	
	public v3d[] genPoints (cBall ball, float time, float timeStep, bool ignoreSideline = false) {

		// Idea: create an array of possible points that the ball could be in during a timestep.
		// Check to see if it hits anything in that timestep.
		// If it does then calculate the exact time of collision

		// A curve is not a straight line, but it's close enough.

		time 			+= timeStep;

		float crossbarx = 52.0f;
		float postY		= 39.0f;
		
		// for less memory allocation, we're going to reuse the
		// same array every time, but make sure that ball
		// remembers how many values are actually usable.
		v3d[] list = ball.posList;

		v3d pos = new v3d(0.0f, 0.0f, 0.0f);
		v3d.copy(this.vInitPosition, list[0]);
		int j = 1;

		for (float t = timeStep; t <= time; t += timeStep)
		{
			pos = position (t);

			v3d.copy(pos, list[j++]);

			// if btv points already out of bounds - break out of loop
			if ( !ignoreSideline && (Mathf.Abs( pos.vx ) > crossbarx || Mathf.Abs( pos.vy ) > postY ) ) {
				break;
			}
		}

		ball.posListLength = j;

		return list;
		
	}

	//-------------------------------------------------------
	// 	prunePoints
	//-------------------------------------------------------

	public static List<int> prunePoints(v3d[] ballPoints, int steps, bool ignoreSideline = false ) {

		// Idea remove the points in the array that we don't need for collision.
		// This really is a sort of skip timestep..

		// - if point is higher than the height of something we're colliding with,
		// - if point is further than the lemght of something we're colliding with,

		// That should dramatically cut the length of the list.


		float crossbarx = 52.0f;
		float postY		= 39.0f;

		List<int> list = new List<int>();

		float height = 2.5f;

		for (int i = 1; i < steps; i ++) {

			v3d point = ballPoints[i];

			if ( !ignoreSideline && (Mathf.Abs( point.vx ) > crossbarx || Mathf.Abs( point.vy ) > postY ) ) {
				break;
			}

			if ( point.vz < height ) {
				list.Add(i);
			}
		}

		// total junk case - add index 0
		if (list.Count == 0) {
			list.Add (0);
		}

		return list;
	}

	//-------------------------------------------------------
	// 	collidePoints
	//-------------------------------------------------------

	public static cCollisionInfo collidePoints( v3d[] ballPoints, cBall ball , int steps, cSoccerEngine soccerEngine, bool checkPosts, float timeStep = 1.0f/30.0f, float baseTime = 0.0f ){

		// Idea: Take the list of points gathered from p3d_genPoints
		// and loop through them and see if the predicted ball curve
		// collides with anything.

		// If it does then calculate what the exact time of the collision was.

		cMatch match 			= soccerEngine.match;

		float crossbarx 		= 52.0f;
		float crossbary			= 39.0f;
		float postY				= 0;			// post Y position
		float postZ				= 0; 			// crossbar top

		float radius 			= 0.15f;		// estimated radius of the ball.
		float radius2			= radius * radius;

		v3d p1 					= ballPoints[0];

		cCollisionInfo info 	= new cCollisionInfo ();
		
		
		collideData collide 	= new collideData();
		int[] boundaryInfo 		= new int[2];

		int forcefieldsCount 	= match.forcefields.Count;

		// loop through points and try to find the time when the
		// ball hits out of bounds, or a post, crossbar, or robot
		for (int i = 1; i < steps; i ++){

			v3d p2 				= ballPoints[i];


			// do a sweptsphere collision on various objects to see
			// if the ball will enter the object

			// ---------------------------------
			// 	FORCEFIELDS
			//	sweep check

			if (soccerEngine.match.prevEngineState != 3 ||
			    match.time - match.prevStateTime > 0.1f) // small hack, maybe some forcefields are not removed after goal
			{
				for (int j = 0; j < forcefieldsCount; j++)
				{
					var ff = match.forcefields[j];

					// forcefield still present at this point of the curve
					if (baseTime + (i - 1) * timeStep < ff.timer)
					{
						float ffrad        = ff.radius;
						v3d ff2p1 = v3d.sub(p1, ff.pos, true);
        
						// if p1 is outside forcefield
						if (v3d.length(ff2p1) > ffrad)
						{
							v3d incidentVect = v3d.sub(p2, p1, true);
            
							if (v3d.dot(ff2p1, incidentVect) < 0)
							{
								v3d circleVect = v3d.sub(p2, ff.pos, true);
                
								if (v3d.dot(circleVect, incidentVect) > 0 || v3d.dist(p2, ff.pos) < ffrad)
								{
									v3d closest = v3d.minPointToLine(p1, p2, ff.pos);
                
									float distSqr       = v3d.distSquared(closest, ff.pos);
									if (distSqr < (ffrad * ffrad))
									{
										float m = Mathf.Sqrt((ffrad * ffrad) - distSqr);
                    
										float incidentLength = v3d.length(incidentVect);
                    
										v3d offset = v3d.scale(incidentVect, m / incidentLength, true);
										v3d ppos   = v3d.sub(closest, offset, true);
                    
										v3d normal = v3d.normalize(v3d.sub(ppos, ff.pos, true));
                    
										float r    = v3d.dist(p1, ppos) / incidentLength;
                    
										if (r < collide.ratio)
										{
											collide.ratio     = r;
											collide.pos       = ppos;
											collide.normal    = normal;
											collide.postIndex = 2;
										}
									}
								}
							}
						}
					}
				}
			}

			// ---------------------------------
			//	GOALPOSTS
			//	sweep check

			if (checkPosts) {

				// for both directions of the goal, for each post
				for (int j = 1;j > -2;j -= 2) {
					
					// check if the points are between the goal planes
					float vv = crossbarx * j - radius;
					float vv2 = crossbarx * j + radius;
					
					if (! (p2.vx > vv2 && p1.vx > vv2) && !( p2.vx < vv && p1.vx < vv)) {
						
						// prepare post heights
						postZ   	= soccerEngine.goalSize [j].vy;
						postY   	= soccerEngine.goalSize [j].vz;
						
						float postCutoff1 = -postZ - radius;
						float postCutoff2 = postZ + radius;
						
						// check whether the points go past the cylinder
						if (!(p2.vy > postCutoff2 && p1.vy > postCutoff2) &&
						    !(p2.vy < postCutoff1 && p1.vy < postCutoff1)){
								
							// get the boundaries of the spheres at the bottom
							
							if   ( (p2.vz < postY + radius || p1.vz < postY + radius) )
							{
								
								v3d gPoint = new v3d (crossbarx * j, postZ, postY);

								// axis 1 treats the crossbar as a cylinder along y, and axis 2
								// treats each post as a vertical cylinder; the sphere test covers
								// the joint.
								if( (p2.vz > postY - radius || p1.vz > postY - radius) ) {
									sweptSphereVAxis (p1, p2, gPoint, 1, radius2, collide, 2);
								}
								
								for (int i2 = 1; i2 > -2; i2 -= 2) {
									
									// Multiplying by i2 first keeps +postZ and then flips it to
									// -postZ, so both posts are tested.
									gPoint.vy *= i2;
									
									postCutoff1 = gPoint.vy - radius * i2;
									
									if ( p2.vy* i2 > postCutoff1 || p1.vy * i2> postCutoff1) {
										sweptSphereVAxis (p1, p2, gPoint, 2, radius2, collide, i2 == -1 ? 0 : 1);
										sweptSphereVSphere (p1, p2, gPoint, radius2, collide, 2);
									}
								}
							}
						}
					}
				}
			} // if validate posts
			
			// ---------------------------------
			//	WALLS
			//	side and boundary line checks

			///	sideline checks
			
			if (p2.vx > crossbarx) {
				float delta = p2.vx - p1.vx;
				if (delta > 0) {
					float ratio = ((crossbarx - p1.vx)/delta);
					if (ratio < 0) {
						ratio = 0;
					}
					if (ratio < collide.ratio) {
						collide.ratio = ratio;
						boundaryInfo  = new int[]{0, 1};
						info.hitBoundary = true;
					}
				}
			} else if (p2.vx < -crossbarx) {
				float delta = p2.vx - p1.vx;
				if (delta < 0) {
					float ratio = ((-crossbarx - p1.vx) / delta);
					if (ratio < 0) {
						ratio = 0;
					}
					if (ratio < collide.ratio) {
						collide.ratio = ratio;
						boundaryInfo  = new int[]{0, 0};
						info.hitBoundary = true;
					}
				}
			}

			/// end section line checks
			if (p2.vy > crossbary) {
				float delta = p2.vy - p1.vy;
				if (delta > 0) {
					float ratio = ((crossbary - p1.vy) / delta);
					
					if (ratio < collide.ratio) {
						collide.ratio = ratio;
						boundaryInfo  = new int[]{1, 1};
						info.hitBoundary = true;
					}
				}
			} else if (p2.vy < -crossbary) {
				float delta = p2.vy - p1.vy;
				if (delta < 0) {
					float ratio = ((-crossbary - p1.vy) / delta);
					
					if (ratio < collide.ratio) {
						collide.ratio = ratio;
						boundaryInfo  = new int[]{1, 0};
						info.hitBoundary = true;
					}
				}
			}

			// if points collided - calculate time and get exact intersection position
			if (collide.ratio < 1)
			{	
				float t = ((i  - 1) + collide.ratio) * timeStep;
				// A hit at the very start of the sweep is pushed to 0.01 s so the velocity lookup
				// uses a time after the ball has moved.
				if (t <= 0.0f)
				{
					t = 0.01f;
				}

				t += baseTime;

				v3d vel = ball.getVelocity (t);


				// if hit a post then create the info for an occured hit
				if (collide.postIndex > -1) {

					info.t 				= t;
					info.pos 			= collide.pos;
					info.pPos 			= collide.pos;
					info.vel 			= vel;
					info.pVel 			= v3d.scale(v3d.bounce(vel, collide.normal), 0.5f);
					info.postIndex 		= collide.postIndex;
					info.hitBoundary 	= false;

				} else {

					// get hit intersection position on goal bounds
					v3d hit = v3d.add (p1, v3d.scale (v3d.sub(p2, p1, true), collide.ratio), true);
					int ss 	= 1;
					if (hit.vx < 0) {
						ss 	= - 1;
					}

					postZ   = soccerEngine.goalSize [ss].vy;
					postY   = soccerEngine.goalSize [ss].vz;

					// the ball actually hit the goalpost
					if (Mathf.Abs(hit.vy) < postZ && hit.vz < postY) {
						boundaryInfo[0] = 2;
					}

					info.t           = t;
					info.pPos        = hit;
					info.pVel        = vel;
					info.boundaryInfo = boundaryInfo;

					info.p1 	 = p1;
					info.p2 	 = p2;
					info.hitBoundary = true;

					info.postIndex 		= -1;
				}

				return info;
			}
			
			
			p1 = p2;
		}
		
		return null;
		
	}

	//-------------------------------------------------------
	//	sweep collision test for sweeping a sphere against     
    //		a point on the sphere.
	//-------------------------------------------------------

	public static void sweptSphereVSphere(v3d s0, v3d s1, v3d C, float rad2, collideData collide, int postIndex)
	{
        v3d incidentVect = v3d.sub(s1, s0, true);
        float incidentLength = v3d.length(incidentVect);
        //normalise vector
        if (incidentLength == 0.0f)
        {
	        return;
        }

        v3d normalizedInc = v3d.scale(incidentVect, 1.0f / incidentLength, true);
        v3d cVect = v3d.sub(C, s0, true);
        
        float cDotIncident = v3d.dot(normalizedInc, cVect);
        
        // point behind the vector
        if (cDotIncident <= 0)
        {
	        return;
        }

        v3d closest = v3d.sub(cVect, v3d.scale(normalizedInc, cDotIncident, true), true);
        float distSqr = v3d.dot(closest, closest);
        
        // no collision since the distance is too great
        if (distSqr >= rad2)
        {
	        return;
        }

       float l = cDotIncident - Mathf.Sqrt(rad2 - distSqr);
   
        if (l < 0.0f)
        {
	        l = 0.0f;
        }

        float ratio = l / incidentLength;
        v3d temp = v3d.scale(v3d.sub(s1, s0, true), ratio);
        v3d ppos = v3d.add(temp, s0);

        if (ratio < collide.ratio)
        {
            v3d normal = v3d.sub(ppos, C, true);
            v3d.normalize(normal);

			collide.ratio     = ratio;
            collide.pos       = ppos;
			collide.normal    = normal;
			collide.postIndex = postIndex;
        }
    }

	//-------------------------------------------------------
	//	sweep collision test for sweeping a circle against     
	//		a point on the cylinder/ellipse height
	//-------------------------------------------------------

	public static void sweptSphereVAxis(v3d s0, v3d s1, v3d C, int axisIdx, float rad2, collideData collide, int postIndex)
	{
        v3d incidentVect = v3d.sub(s1, s0, true);
		
        
        // The indexer writes into the result of sub, which was requested as a new vector, so s0
        // and s1 stay unchanged.
        incidentVect[axisIdx] = 0;
		
        float incidentLength = v3d.length(incidentVect);
        
        //normalise vector
        if (incidentLength == 0.0f)
        {
	        return;
        }

        v3d normalizedInc = v3d.scale(incidentVect, 1.0f / incidentLength, true);
        v3d cVect = v3d.sub(C, s0, true);
		cVect[axisIdx] = 0;
		
        float cDotIncident = v3d.dot(normalizedInc, cVect);
		
        // point behind the vector
        if (cDotIncident <= 0)
        {
	        return;
        }

        v3d closest = v3d.sub(cVect, v3d.scale(normalizedInc, cDotIncident, true), false);
        float distSqr = v3d.dot(closest, closest);
        
        // no collision since the distance is too great
        if (distSqr >= rad2)
        {
	        return;
        }

       float l = cDotIncident - Mathf.Sqrt(rad2 - distSqr);
   
        if (l < 0.0f)
        {
	        l = 0.0f;
        }

        float ratio = l / incidentLength;
		
		if (ratio > 1) {
			return;
		}

		v3d temp = v3d.scale(v3d.sub(s1, s0, true), ratio);
        v3d ppos = v3d.add(temp, s0);
		
		if (ppos[axisIdx] > C[axisIdx] || ppos[axisIdx] < -C[axisIdx]) {
			return;
		}

        if (ratio < collide.ratio)
        {
            v3d normal = v3d.sub(ppos, C, true);
            normal[axisIdx] = 0;
			v3d.normalize(normal);

			collide.ratio     = ratio;
            collide.pos       = ppos;
			collide.normal    = normal;
			collide.postIndex = postIndex;
        }
    
	}

	//-------------------------------------------------------
	//	collision test for sweeping a ball against
	//	the face of the goalpost
	//-------------------------------------------------------
	public intersectData intersectGoalPlane (v3d p0, v3d p1, v3d planePos, v3d planeNorm, float postY) {

		// sweep intersection to the goal post face

		float goalX = 52.0f;
		// The 0.01 margin keeps hits exactly at the post from being missed.
		postY += 0.01f;
		
		float d = v3d.dot (planePos, planeNorm);
		float dot1 = v3d.dot(p0, planeNorm) - d;
		float dot2 = v3d.dot(p1, planeNorm) - d;

		// Only crossings from the front side of the plane to the back count; t is the fraction
		// along p0 to p1.
		if (dot1 > 0 && dot2 < 0) {
			float t = dot1 / (dot1 - dot2);	

			v3d pos = v3d.add (p0, v3d.scale(v3d.sub(p1, p0, true), t), true);
			if (Mathf.Abs (pos.vx) > goalX && Mathf.Abs (pos.vy) <= postY) {
				return new intersectData (t, pos);
			}
		}
		return null;
	}

	//-------------------------------------------------------
	//	collision test for sweeping a ball against
	//	the ends and sides of the field (note doesn't check height) 
	//  In order to recreate far distance bounce (because a bounce curve is sometimes
	//		incanaccurate if ball is not high up enough).
	//-------------------------------------------------------

	public intersectData intersectSidePlane (v3d p0, v3d p1, v3d planePos, v3d planeNorm) {
		
		float d = v3d.dot (planePos, planeNorm);
		float dot1 = v3d.dot(p0, planeNorm) - d;
		float dot2 = v3d.dot(p1, planeNorm) - d;

		if (dot1 > 0 && dot2 < 0) {
			float t = dot1 / (dot1 - dot2);	
			
			v3d pos = v3d.add (p0, v3d.scale(v3d.sub(p1, p0, true), t), true);

			return new intersectData (t, pos);
		}
		return null;
	}

	//-------------------------------------------------------
	//	intersectData
	//-------------------------------------------------------
	public class intersectData {
		public float t;
		public v3d pos;
		public intersectData (float t, v3d pos) {
			this.t = t;
			this.pos = pos;
		}
	}
}
