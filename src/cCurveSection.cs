using System.Collections.Generic;
using UnityEngine;

// collide ratio and position

public class cCurveSection {

    /// <summary>
    /// A piece of ball flight that starts at t; it carries force rather than acceleration, and has
    /// spin.
    /// </summary>
    public float t;          // time
	public v3d pos;          // position
	public v3d vel;          // velocity
    public v3d force;        // force (mass * acc)
	public v3d angvel;       // angular velocity

	public cCurveSection(float t, v3d pos, v3d vel, v3d force, v3d angvel = null) {
		
		if (angvel == null) angvel = new v3d(0, 0, 0);
		this.t = t;
		this.pos = pos;
		this.vel = vel;
		this.force = force;
		this.angvel = angvel;
	}
}

    public class cCollisionInfo {
        public float t;
        public v3d pPos;       // position of ball to post
        public v3d pVel;   // vel to post
        public int[] boundaryInfo; // [0] = boundary id (0- corner, 1-post, 2-low front target), [1] = boundary (0-pitch, 1-goal, 2-post)
        public bool hitBoundary = false;
		public v3d p1;
		public v3d p2;
		public v3d pos;
		public v3d vel;
		public int postIndex;
	}

	/// <summary>
	/// ratio 1 means no hit along the step, and postIndex -1 means no post was hit.
	/// </summary>
	public class collideData {
		public float ratio;
		public v3d pos;
		public v3d normal;
		public int postIndex;
		public collideData() {
			this.ratio = 1;
			this.pos = null;
			this.normal = null;
			this.postIndex = -1;
		}
	}

	

	/// <summary>
	/// Inputs to a ball-flight solve. curveSections, stop and numSections are filled in afterwards.
	/// </summary>
	public class p3dState {
		public v3d vInitPosition;
		public v3d vInitVelocity;
		public v3d vForce;

		public bool bounce;
		public int maxBounces;
		/// <summary>
		/// Read as the energy kept per bounce; the number of entries should cover maxBounces.
		/// </summary>
		public float[] bounceRatios;

		// surface friction when object is moving along ground
		public float friction;
		// wind resistance when object in air
		public float airFriction;
		// this is no longer when the object is actually rolling, since the (3 way bounce boundary) prevents that 
		public float frictionHeight;
		public float mass;

		// variable set after calcuation
		public List<cCurveSection> curveSections;
		public float stop;
		public int numSections;
	}
