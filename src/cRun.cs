/*
 * Models motion as sections of constant acceleration, each holding from its start t until the next
 * one's. position and vel find the section holding t and apply pos + vel·dt + acc·dt²/2 or vel +
 * acc·dt, clamping t to stop when stop is positive. The static edits work in place and need
 * sections kept in rising t order.
 */
using System.Collections.Generic;
using UnityEngine;

public class cRunSection {

	public float t;        // time
	public v3d pos;        // position
	public v3d vel;        // velocity
	public v3d acc;        // acceleration
		
	public cRunSection(float t, v3d pos, v3d vel, v3d acc) {
		this.t = t;
		this.pos = pos;
		this.vel = vel;
		this.acc = acc;
	}
}

// equation of motion
public class cRun {
	public List<cRunSection> sections;
	/// <summary>
	/// Lookups use this, not sections.Count: copying into a longer oldData leaves extra trailing
	/// entries that are then ignored.
	/// </summary>
	public int numSections;
    public float stop;

	public cRun(v3d vInitPosition, v3d vInitVelocity, float stopTime = 0f, v3d vInitAcceleration = null) {
		if (vInitAcceleration == null) vInitAcceleration = new v3d(0, 0, 0);
        v3d acceleration = vInitAcceleration;
		this.sections = new List<cRunSection>();
		this.sections.Add(new cRunSection(0, vInitPosition, vInitVelocity, acceleration));
        this.stop = stopTime;
		this.numSections = 1;
	}

    /// <summary>
    /// Reuses oldData's section objects where it has them and appends new ones for the rest; every
    /// vector is cloned, so nothing is shared with run.
    /// </summary>
    public static cRun copy(cRun run, cRun oldData = null) {
        cRun ret = oldData;
        int oldNumSections = 1; // default create 
        if (oldData == null) {
            ret = new cRun(new v3d(0, 0, 0), new v3d(0, 0, 0));
        } else {
            oldNumSections = oldData.sections.Count;
        }
        int numSections = run.numSections;
        ret.stop = run.stop;
        ret.numSections = numSections;
        for (int i = 0; i < numSections; i++) {
            cRunSection section = run.sections[i];
            if (i > oldNumSections - 1) {
                ret.sections.Add(new cRunSection(section.t, v3d.clone(section.pos), v3d.clone(section.vel), v3d.clone(section.acc)));    
            } else { 
                cRunSection runSectionTarget = ret.sections[i];
                runSectionTarget.t = section.t;
                runSectionTarget.pos = v3d.clone(section.pos);
                runSectionTarget.vel = v3d.clone(section.vel);
                runSectionTarget.acc = v3d.clone(section.acc);
            }
        }

        return ret;
    }

	public static void addSection(cRun r, float t, v3d pos, v3d vel, v3d acc = null) {
		if (acc == null) acc = new v3d(0, 0, 0);
		r.sections.Add(new cRunSection(t, pos, vel, acc));
		r.numSections++;
	}

	/// <summary>
	/// Keeps the path but stretches time: with scale 2 a section at t=1 moves to t=2 with half the
	/// velocity and a quarter of the acceleration.
	/// </summary>
	public static void scale(cRun run, float scale) {
		int num = run.numSections;
		for (int i=0; i<num; i++) {
			cRunSection sect = run.sections[i];
			sect.t *= scale;
			v3d.scale(sect.vel, 1f / scale);
			v3d.scale(sect.acc, 1f / (scale * scale));
		}
		run.stop *= scale;
	}

	public static void addStop(cRun run, float t) {
		run.stop = t;
	}

    public static void addStopAtDistance(cRun run, float distance) {
        float velLen = v3d.length(run.sections [0].vel); 
        float time = distance / velLen;
        run.stop = time;
    }

	public static v3d position(cRun run, float t) {
		// a linear equation of motion
        if (run.stop > 0 && t > run.stop) t = run.stop;

		if (t == 0) return v3d.clone(run.sections [0].pos);
		
		int numSections = run.numSections;
		cRunSection section = null;
		for (int i=0; i<numSections; i++) {
			section = run.sections[i];
			if(t >= section.t && (i==numSections-1 || t < run.sections[i+1].t)) {
				break;
			}
		}

        t -= section.t;
		
		// makeNew here gives a fresh vector, so the in-place add below never touches the section.
		// Example: section t=1, pos 0, vel 2, acc -1, asked at t=3: dt=2, 0 + 4 - 2 = 2.
		v3d p = v3d.add(section.pos, v3d.scale(section.acc, t*t*0.5f, true), true);
		p = v3d.add(p, v3d.scale(section.vel, t, true));
		return p;
	}

	public static v3d vel(cRun run, float t) {
        if (run.stop > 0 && t > run.stop) t = run.stop;

		if (t == 0) return v3d.clone(run.sections[0].vel);

		cRunSection section = null;
		int numSections = run.numSections;
		for (int i=0; i<numSections; i++) {
			section = run.sections[i];
			if (t >= section.t && (i == numSections - 1 || t < run.sections[i + 1].t)) {
				break;
			}
		}

		return v3d.add(section.vel, v3d.scale(section.acc, (t - section.t), true), true);
	}

	public v3d vel(float t) {
        if (this.stop > 0 && t > this.stop) t = this.stop;

		if (t == 0) return v3d.clone(this.sections [0].vel);


		cRunSection section = null;
		int numSections = this.numSections;
		for (int i=0; i<numSections; i++) {
			section = this.sections[i];
			if (t >= section.t && (i == numSections - 1 || t < this.sections[i + 1].t)) {
				break;
			}
		}

		return v3d.add(section.vel, v3d.scale(section.acc, (t - section.t), true), true);
	}

	/// <summary>
	/// Appends braking after the third section so the run halts where constant speed would have put
	/// it at the old stop: braking lasts speed/accel and starts half that before the old stop.
	/// Example: speed 4, accel 2, stop 10, section t 5 give a new section at t=9 and stop 11. The
	/// third section's start velocity is reused, so the match holds only when it has no
	/// acceleration.
	/// </summary>
	public static bool stopAtEnd(cRun run, float accel) {
		if (run.sections.Count > 2) {
			cRunSection stopSect = run.sections[2];
			float speed = v3d.length(stopSect.vel);
			float remTime = run.stop - stopSect.t;
			float timeToDeccel = remTime - speed / (accel * 2) ;
			if (speed > 0 && timeToDeccel > 0) {
				float t = stopSect.t + timeToDeccel;
				v3d a = v3d.scale(stopSect.vel, -accel / speed, true); 
				v3d p = position(run, t);
				addSection(run, t, p, stopSect.vel, a);
				run.stop += speed / accel * 0.5f;
				return true;
			}
		}
		return false;
	}

	public static void AddStop(cRun run, float accel) {
		v3d p = position(run, run.stop);
		v3d vel = cRun.vel(run, run.stop);
		float speed = v3d.length(vel);
		v3d a = v3d.normalize(vel, true);
		a = v3d.scale(a, -accel);
		addSection(run, run.stop, p, vel, a);
		// Braking to zero at rate accel takes speed/accel, e.g. speed 6 at 3 adds 2; zero speed
		// normalises to a zero acceleration and adds nothing.
		run.stop += speed / accel;
	}

	public static bool chop(cRun run, float interval) {
		// make t the new 0
		v3d pos = position(run, interval);
		// Read before any section is removed, since the lookup needs the original list.
		v3d vel = cRun.vel(run, interval);
		if (run.stop < interval){
			return false;
		} 
		// Drops sections that end before interval; the survivor keeps its acceleration but
		// restarts at t=0 from the state read above. Example: sections at 0 and 2 with interval 3
		// leave one section.
		while(run.numSections > 1 && interval > run.sections[1].t) {
			run.sections.RemoveAt(0);
			run.numSections--;
		}
		run.sections[0].t = 0;
		run.sections[0].pos = pos;
		run.sections[0].vel = vel;
		for(int i=1; i<run.numSections; i++) {
			run.sections[i].t -= interval;
		}
		run.stop -= interval;
		return true;
	}

	public static void changeTime(cRun run, float newTime) {
		if (run.stop > 0) {
            // Example: stop 4, newTime 6 gives ratio 1.5 and stop 6; newTime 1 is held to ratio
            // 0.5 and stop 2.
            float ratio = newTime / run.stop;
			// min percentage 
			if (ratio < 0.5f) ratio = 0.5f;
			float negRatio = 1f / ratio;
			cRunSection section = null;
			int numSections = run.numSections;
			for (int i=0; i<numSections; i++) {
				section = run.sections[i];
				// velocity = velocity / ratio
				v3d.scale(section.vel, negRatio);
				// acceleration = acceleration / ratio^2
				v3d.scale(section.acc, negRatio * negRatio);
				// time = time * ratio
				section.t *= ratio;
			}
			run.stop *= ratio;
		}
	}
}
