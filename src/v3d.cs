/*
 * Provides a mutable 3D vector and static maths on it. Many helpers take makeNew, usually
 * defaulting to false: false writes the result into an input vector and returns that same object,
 * true leaves inputs untouched and returns a new v3d, so chained calls must track which object
 * gets overwritten. XY helpers treat z as the odd axis out, with flattenZ dropping it and rotateZ
 * tilting toward it; XZ helpers drop y instead.
 */
using UnityEngine;

// 3d vector class with some maths association

public class v3d {
    public float vx, vy, vz;

    public v3d(float x = 0, float y = 0, float z = 0) {
        vx = x;
        vy = y;
        vz = z;
    }

	/// <summary>
	/// Index 0 is vx, 1 is vy and any other value, negative included, is vz.
	/// </summary>
	public float this[int index] {
		get{
			if (index == 0) {
				return this.vx;
			}
			else if (index == 1) {
				return this.vy;
			}
			else {
				return this.vz;
			}
		}
		set{
			if (index == 0) {
				this.vx = value;
			}
			else if (index == 1) {
				this.vy = value;
			}
			else {
				this.vz = value;
			}
		}
	}
	
	/// <summary>
	/// Order is x, y, z; deserialise needs at least three entries and ignores any beyond them.
	/// </summary>
	public static float[] serialise(v3d v) {
		return new float[] {v.vx, v.vy, v.vz};
	}
	
	public static v3d deserialise(float[] arr) {
		return new v3d(arr[0], arr[1], arr[2]);
	}

    // creates a vector by adding together 2 existing vectors
    public static v3d add(v3d vec, v3d vec2, bool makeNew = false) {
        // By default vec itself is changed and returned.
        if (!makeNew) {
            vec.vx += vec2.vx;
            vec.vy += vec2.vy;
            vec.vz += vec2.vz;
            return vec;
        }
        else {
            return new v3d(vec.vx + vec2.vx, vec.vy + vec2.vy, vec.vz + vec2.vz);
        }
    }
	
	public static v3d set(v3d vec, float x = 0, float y = 0, float z = 0) {
        vec.vx = x;
        vec.vy = y;
        vec.vz = z;
        return vec;
    }

    // scales a vector by a multiplier
    public static v3d scale(v3d vec, float scale, bool makeNew = false)
    {
        if (!makeNew)
        {
            vec.vx *= scale;
            vec.vy *= scale;
            vec.vz *= scale;
            return vec;
        }
        else
        {
            return new v3d(vec.vx*scale, vec.vy*scale, vec.vz*scale);
        }
    }

    // creates a vector by subtracting 1 existing vector from another 
    public static v3d sub(v3d vec, v3d vec2, bool makeNew = false) {
        if (makeNew) {
            return new v3d(vec.vx - vec2.vx, vec.vy - vec2.vy, vec.vz - vec2.vz);
        }
        else {
            vec.vx -= vec2.vx;
            vec.vy -= vec2.vy;
            vec.vz -= vec2.vz;
            return vec;
        }
    }

    /// <summary>
    /// Writes vec - vec2 into vMakeNewOverwrite so a caller can reuse one vector; makeNew false
    /// ignores it and changes vec. Passing vec2 as vMakeNewOverwrite yields zero, because vec2 is
    /// overwritten before the subtraction.
    /// </summary>
    public static v3d sub(v3d vec, v3d vec2, bool makeNew, v3d vMakeNewOverwrite) {
        if (makeNew) {
            vMakeNewOverwrite.vx = vec.vx;
            vMakeNewOverwrite.vy = vec.vy;
            vMakeNewOverwrite.vz = vec.vz;
            vMakeNewOverwrite.vx -= vec2.vx;
            vMakeNewOverwrite.vy -= vec2.vy;
            vMakeNewOverwrite.vz -= vec2.vz;
            return vMakeNewOverwrite;
        } else {
            vec.vx -= vec2.vx;
            vec.vy -= vec2.vy;
            vec.vz -= vec2.vz;
            return vec;
        }
    }

    // returns the projection of vector vVector onto vec
    public static v3d projectionOf(v3d vec, v3d vVector) {
        v3d projection,up;
        // normalize with makeNew leaves vec alone, and a zero vec gives a zero projection.
        // Example: vec (0,2,0), vVector (3,4,0) give up (0,1,0) and (0,4,0).
        up = v3d.normalize(vec, true);
        projection = v3d.scale(up, v3d.dot(vVector, up));
        return projection;
    }

    // returns the space of vVector that is not occupied by the projection of vec onto it.  
    public static v3d rejectionOf(v3d vec, v3d vVector, v3d projection = null) {
        // The same example leaves (3,0,0). Passing a projection already computed for these inputs
        // skips recomputing it.
        v3d rejection;
        if (projection == null) projection = v3d.projectionOf(vec, vVector);
        rejection = v3d.sub(vVector, projection, true);
        return rejection;
    }

    /// <summary>
    /// t is the distance along the segment to point's foot; the ends and a zero-length segment
    /// return pos0 or pos1 itself, not a copy. Example: (0,0,0) to (4,0,0) with point (1,3,0) gives
    /// t=1 and (1,0,0).
    /// </summary>
    public static v3d minPointToLineSeg(v3d pos0, v3d pos1, v3d point) {
        v3d segStart = v3d.sub(pos1, pos0, true);
        float mag = v3d.length(segStart);
        if (mag == 0.0f) return pos0;
        v3d toPoint = v3d.sub(point, pos0, true);
        float t = v3d.dot(segStart, toPoint)/mag;
        if (t <= 0.0f) return pos0;
        if (t >= mag) return pos1;
        v3d tScaled = v3d.scale(segStart, t/mag, true);
        tScaled = v3d.add(pos0, tScaled, true);
        return tScaled;
    }

    /// <summary>
    /// Same foot point without clamping, so it can lie past either end on the line through pos0 and
    /// pos1.
    /// </summary>
    public static v3d minPointToLine(v3d pos0, v3d pos1, v3d point) {
        v3d segStart = v3d.sub(pos1, pos0, true);
        float mag = v3d.length(segStart);
        if (mag == 0.0f) return pos0;
        v3d toPoint = v3d.sub(point, pos0, true);
        float t = v3d.dot(segStart, toPoint)/mag;  
        v3d tScaled = v3d.scale(segStart, t/mag, true);
        tScaled = v3d.add(pos0, tScaled, true);
        return tScaled;
    }

    // returns a reflectance vector, where a vector is to an existing vector 
    public static v3d bounce(v3d vec, v3d normal) {
        // Computes vec - 2(vec·n)n with n the unit normal, so the normal's length does not matter.
        // Example: vec (1,-1,0), normal (0,2,0) gives (1,1,0); a zero normal returns a copy of
        // vec.
        v3d refractionVector = v3d.normalize(normal, true);
        v3d vClone = v3d.clone(vec);
        v3d.scale(refractionVector, -2*v3d.dot(vClone, refractionVector));
        v3d.add(refractionVector, vClone);
        return refractionVector;
    }
    
    public static v3d bounceZ(v3d vec) {
        v3d vecNew = v3d.clone(vec);
        vecNew.vz = -vecNew.vz;
        return vecNew;
    }

    // inverts vector 
    public static v3d negate(v3d vec, bool makeNew = false) {
        if (!makeNew) {
            vec.vx = -vec.vx;
            vec.vy = -vec.vy;
            vec.vz = -vec.vz;
            return vec;
        }
        else {
            return new v3d(-vec.vx, -vec.vy, -vec.vz);
        }
    }

    // gets total magnitude of vector
    public static float length(v3d vec) {
        return Mathf.Sqrt(vec.vx*vec.vx + vec.vy*vec.vy + vec.vz*vec.vz);
    }

    public static float lengthSquared(v3d vec) {
		return vec.vx*vec.vx + vec.vy*vec.vy + vec.vz*vec.vz;
	}

    public static float distSquared(v3d v0, v3d v1) {
        v3d v = v3d.sub(v0, v1, true);
        return v.vx*v.vx + v.vy*v.vy + v.vz*v.vz;
    }

    public static float dist(v3d v0, v3d v1) {
        return Mathf.Sqrt(v3d.distSquared(v0, v1));
    }

    public static v3d normalize(v3d vec, bool makeNew = false) {
        // A zero vector stays zero instead of dividing by zero.
        float mag = Mathf.Sqrt(vec.vx*vec.vx + vec.vy*vec.vy + vec.vz*vec.vz);
        if (!makeNew) {
            if (mag > 0.0f) {
                vec.vx /= mag;
                vec.vy /= mag;
                vec.vz /= mag;
            }
            return vec;
        }
        else {
            if (mag > 0.0f) {
                return new v3d(vec.vx/mag, vec.vy/mag, vec.vz/mag);
            }
            return new v3d(0.0f, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Sets the XY length to val. In place, z is restored afterwards; with makeNew the returned
    /// vector has z 0. A zero XY part stays zero whatever val is.
    /// </summary>
    public static v3d setLengthXY(v3d vec, float val, bool makeNew = false) {
    	float oldz = vec.vz;
        if (makeNew) {
            return v3d.scale(v3d.normalize(v3d.flattenZ(vec, true)), val);
        }
        v3d.scale(v3d.normalize(v3d.flattenZ(vec, false)), val);
        vec.vz = oldz;
        return vec;
    }

    public static float getLengthXY(v3d vec) {
        return v3d.length(v3d.flattenZ(vec, true));
    }

    /// <summary>
    /// Atan2 gives -π to π, so negative y adds 2π for a result in [0, 2π): (0,-1,0) gives 3π/2.
    /// </summary>
    public static float directionXY(v3d vec) {
        if (vec.vy >= 0) {
            return Mathf.Atan2(vec.vy, vec.vx);
        }
        return Mathf.PI + Mathf.Atan2(vec.vy, vec.vx) + Mathf.PI;
    }
    
    public static float v3d_directionXZ(v3d vec) {
        if (vec.vz >= 0) {
            return Mathf.Atan2(vec.vz, vec.vx);
        }
        return Mathf.PI + Mathf.Atan2(vec.vz, vec.vx) + Mathf.PI;
    }

    /// <summary>
    /// A positive angle turns +x toward +y; z is kept.
    /// </summary>
    public static v3d rotateXY(v3d vec, float angle, bool makeNew = false) {
        float x = vec.vx;
        float y = vec.vy;
        float cosTheta = Mathf.Cos(angle);
        float sinTheta = Mathf.Sin(angle);

        if (!makeNew) {
            vec.vx = x * cosTheta - y * sinTheta;
            vec.vy = x * sinTheta + y * cosTheta;
            return vec;
        }
        return new v3d(x * cosTheta - y * sinTheta, x * sinTheta + y * cosTheta, vec.vz );
    }

    /// <summary>
    /// A positive angle turns +x toward +z; y is kept.
    /// </summary>
    public static v3d rotateXZ(v3d vec, float angle, bool makeNew = false) {
        float x = vec.vx;
        float z = vec.vz;
        float cosTheta = Mathf.Cos(angle);
        float sinTheta = Mathf.Sin(angle);
        if (!makeNew) {
            vec.vx = x * cosTheta - z * sinTheta;
            vec.vz = x * sinTheta + z * cosTheta;
            return vec;
        }
        return new v3d(x * cosTheta - z * sinTheta, vec.vy, x * sinTheta + z * cosTheta );
    }
    
    public static v3d rotateYZ(v3d vec, float angle, bool makeNew) {
        float y = vec.vy;
        float z = vec.vz;
        float cosTheta = Mathf.Cos(angle);
        float sinTheta = Mathf.Sin(angle);
        if (!makeNew) {
            vec.vy = y * cosTheta - z * sinTheta;
            vec.vz = y * sinTheta + z * cosTheta;
            return vec;
        }
        return new v3d(vec.vx, y * cosTheta - z * sinTheta, y * sinTheta + z * cosTheta );
    }

    /// <summary>
    /// Returns the z part of vec × vVec, positive when vVec lies counter-clockwise of vec in XY:
    /// (1,0,0) to (0,1,0) gives 1. The value scales with both lengths.
    /// </summary>
    public static float xyDirectionTo(v3d vec, v3d vVec) {
        v3d zV = new v3d(0, 0, 1);
        v3d vc = cross(vec, vVec, true);
        return v3d.dot(vc, zV);
    }

    /// <summary>
    /// Returns the y part of vec × vVec: (1,0,0) to (0,0,1) gives -1.
    /// </summary>
    public static float xzDirectionTo(v3d vec, v3d vVec) {
        v3d yV = new v3d(0, 1, 0);
        v3d vc = cross(vec, vVec, true);
        return v3d.dot(vc, yV);
    }

    /// <summary>
    /// Distance with z ignored; xzDistanceTo below ignores y instead.
    /// </summary>
    public static float xyDistanceTo(v3d vec, v3d vPoint) {
        v3d a = v3d.flattenZ(vec, true);          
        v3d b = v3d.flattenZ(vPoint, true);          
        v3d dist = v3d.sub(a, b, true); 
        return v3d.length(dist );
    }

    public static float xzDistanceTo(v3d vec, v3d vPoint) {
        v3d a = v3d.flattenY(vec, true);
        v3d b = v3d.flattenY(vPoint, true);
        v3d dist = v3d.sub(a, b, true);          
        return v3d.length(dist);
    }

    public static v3d flattenZ(v3d vec, bool makeNew = false) {
        if (makeNew)
            return new v3d(vec.vx, vec.vy, 0);
        vec.vz = 0;
        return vec;
    }
    
    public static v3d flattenY(v3d vec, bool makeNew) {
        if (makeNew)
            return new v3d(vec.vx, 0, vec.vz);
        vec.vy = 0;
        return vec;
    }

    public static float angleTo(v3d vec, v3d vVector) {
        float angle = v3d.dot(vec, vVector) / (v3d.length(vec) * v3d.length(vVector));
        // The cosine is clamped to [-1, 1] so rounding just outside that range cannot make Acos
        // return NaN.
        angle = Mathf.Acos(Mathf.Max(Mathf.Min(angle, 1.0f), -1.0f));
        return angle;
    }

    /// <summary>
    /// Keeps only the length and XY heading of vec, then tilts that length by angle from the XY
    /// plane toward +z. Example: vec (3,4,0) with angle π/2 gives about (0,0,5); a vertical vec has
    /// heading 0 and ends along +x for angle 0. Null gives a new zero vector.
    /// </summary>
    public static v3d rotateZ(v3d vec, float angle, bool makeNew = false) {
        if (vec == null)
            return new v3d(0, 0, 0);
        float mag = v3d.length(vec);
        float dir = v3d.directionXY(vec);

        float z = mag * Mathf.Sin(angle);
        float x = mag * Mathf.Cos(angle);
        float y = 0;
        v3d ret = new v3d(x, y, z);
        v3d.rotateXY(ret, dir + 0);

        if (!makeNew) {
            vec.vx = ret.vx;
            vec.vy = ret.vy;
            vec.vz = ret.vz;
            return vec;
        }
        return ret;
    }

    public static bool equal(v3d v0, v3d v1) {
        // Exact float comparison, with no tolerance.
        return v0.vx == v1.vx && v0.vy == v1.vy && v0.vz == v1.vz;
    }

    public static float radToDeg(float angle) {
		// Example: π gives 180.
		return angle/(2*Mathf.PI)*360f;
	}

	public static float degToRad(float angle) {
		return angle/360f*(2f*Mathf.PI);
	}

    public static float dot(v3d vec, v3d vec2) {
        return vec.vx * vec2.vx + vec.vy * vec2.vy + vec.vz * vec2.vz;
    }
    
    public static v3d cross(v3d vec, v3d vec2, bool makeNew = false) {
        float x = vec.vy * vec2.vz - vec.vz * vec2.vy;
        float y = vec.vz * vec2.vx - vec.vx * vec2.vz;
        float z = vec.vx * vec2.vy - vec.vy * vec2.vx;
        if (makeNew) {
            return new v3d(x, y, z);
        }
        vec.vx = x;
        vec.vy = y;
        vec.vz = z;
        return vec;
    }

    /// <summary>
    /// A null argument gives a new zero vector.
    /// </summary>
    public static v3d clone(v3d vec = null) {
        if (vec == null) {
            vec = new v3d(0, 0, 0);
        }
        return new v3d(vec.vx, vec.vy, vec.vz);
    }

    /// <summary>
    /// Copies from vec0 into vec1: the second argument is overwritten.
    /// </summary>
    public static void copy(v3d vec0, v3d vec1) {
        vec1.vx = vec0.vx;
        vec1.vy = vec0.vy;
        vec1.vz = vec0.vz;
    }

    //solving trajectory problems for AI
    public static float angleToAccel(v3d vVel, float d, float targetAngle) {
        // Returns the acceleration a for which a·t²/2 equals -d·tan(targetAngle), with t the time
        // to cover d at vVel's speed. Example: d 10, speed 5, angle π/4 give t 2 and -5. A zero
        // speed makes t infinite or NaN.
        float len = v3d.length(vVel); 
        float t = d/len;
        return -(2*d*Mathf.Tan(targetAngle))/(t*t);
    }

    /// <summary>
    /// Positions are first moved by -vLocalOrigin, velocities are not translated; a rotation by
    /// minus vLocalDirection's heading then puts that direction on +x. Example: origin (1,1,0),
    /// direction (0,1,0), point (1,3,0) give (2,0,0). makeNew false changes v.
    /// </summary>
    public static v3d v3d_toLocalXY(v3d vLocalOrigin, v3d vLocalDirection, v3d v, bool isVelocity, bool makeNew) {
        v3d vRet = v;
        if (makeNew) {
            vRet = v3d.clone(v);
        }
        if (!isVelocity) {
            v3d.sub(vRet, vLocalOrigin);
        }
        float radAngle = v3d.directionXY(vLocalDirection);
        v3d.rotateXY(vRet, -radAngle);
       
        return vRet;
    }

   /// <summary>
   /// Same clamped foot point as minPointToLineSeg, but every result is a new vector; if vStart
   /// equals vEnd the unit line is zero, dist is 0 and a copy of vStart comes back.
   /// </summary>
   public static v3d minPathToLine(v3d vPoint, v3d vStart, v3d vEnd) {
        v3d vLine, vPointToStart;
        v3d vMinClosest = null;

        // get the vector between point and line
        vLine = v3d.sub(vEnd, vStart, true);
        vPointToStart = v3d.sub(vPoint, vStart, true);

        // get the distance along the line to the closest point
        float fMag = v3d.length(vLine);
        v3d vLineNorm = v3d.normalize(vLine, true);
        float dist = v3d.dot(vPointToStart, vLineNorm);

        if (dist <= 0.0f) {
            vMinClosest = v3d.clone(vStart);

        } else if (dist >= fMag) {
            vMinClosest = v3d.clone(vEnd);
        } else {
            // closest point is within the line segment
            v3d vp = v3d.scale(vLineNorm, dist, true);
            vMinClosest = v3d.add(vStart, vp, true);
        }
        return vMinClosest;
    }

    // mirrors a position in x and y when the goal direction is not positive
    public static v3d pitchPos(float goalDirection, v3d pos, bool makeNew=false) {
        // z is kept and a zero goalDirection counts as not positive; without makeNew the mirroring
        // writes into pos itself.
        if (goalDirection > 0) {
            if (makeNew) return v3d.clone(pos);
            return pos;
        } else {
            v3d ret = pos;
            if (makeNew) ret = v3d.clone(pos);
            
            ret.vx = -pos.vx;
            ret.vy = -pos.vy;      
            return ret;
        }
    }
}
