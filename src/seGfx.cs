/*
 * Works out pitch markings as points in scaled coordinates, with the origin at one corner, x along
 * the pitch length and y across it. getPitchMarkings multiplies the given pitch size and the Dims
 * distances by scale, then keys each marking by name. Rectangles are four corners and lines two
 * end points. Circles and spots are a centre with a radius, and arcs a centre, radius and start
 * and end angles in radians. The resulting dictionary stays local to the method.
 */
using System.Collections.Generic ;
using System ;

public class seGfx {

	public seGfx () {
	}

  public void getPitchMarkings(float xMetres, float yMetres, float scale) {
    SeMatchSetup.Dims dims = new SeMatchSetup.Dims();

    float x = xMetres*scale;
    float y = yMetres*scale;

    float delta = 0.0f;

    // Gap from the penalty spot to the edge of the penalty area: 16.5 - 11 = 5.5.
    delta = dims.penaltyarea.x-dims.penaltyspot.x;
    // Angle at which the 9.15 circle round the spot meets the penalty area edge: acos(5.5 / 9.15)
    // is about 0.93 radians. Each D therefore spans about ±0.93 around the direction facing the
    // centre, 0 for D1 and π for D2.
    double alpha = Math.Acos(delta/dims.penwall.r);

    // Example with 105 by 68 and scale 10: the pitch spans 1050 by 680, the halfway line runs at x
    // 525, and penaltyarea1 runs from x 0 to 165 and y 138.5 to 541.5. Goals sit outside the goal
    // lines, with goal1 reaching x -20 and goal2 reaching 1070. Spot radii are a fixed 2.0 and are
    // not scaled. Both D arcs give a start angle larger than the end angle. Corner arcs take
    // penwall.r as their radius, and each spans the quarter turn facing into the pitch.
    Dictionary<string,PointData[]> markings = new Dictionary<string, PointData[]>() {
      { "touchline"  , new PointData[] { new PointData() { x=0, y=0 }
      , new PointData()  { x=x, y=0 }
      , new PointData()  { x=x, y=y }
      , new PointData()  { x=0, y=y }
      }},
      { "hwline"  , new PointData[] { new PointData()  { x=x/2, y=0 }
      , new PointData()  { x=x/2, y=y }
      }},
      { "centrecircle"  , new PointData[] { new PointData()  { x=x/2, y=y/2, radius=(dims.centrecircle.r*scale) }
      }},
      { "centrespot"  , new PointData[] { new PointData()  { x=x/2, y=y/2, radius=(2.0f ) }
      }},
      { "penaltyarea1"  , new PointData[] { new PointData() { x=0,                                y=(y/2)-(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=dims.penaltyarea.x*scale,             y=(y/2)-(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=dims.penaltyarea.x*scale,             y=(y/2)+(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=0,                                y=(y/2)+(dims.penaltyarea.y*scale/2) }
      }},
      { "penaltyarea2"  , new PointData[] { new PointData() { x=x,                                y=(y/2)-(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=x-(dims.penaltyarea.x*scale),         y=(y/2)-(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=x-(dims.penaltyarea.x*scale),         y=(y/2)+(dims.penaltyarea.y*scale/2) }
      , new PointData() { x=x,                                y=(y/2)+(dims.penaltyarea.y*scale/2) }
      }},
      { "penaltyspot1"  , new PointData[] { new PointData() { x=dims.penaltyspot.x*scale,           y=y/2, radius=2.0f }
      }},
      { "penaltyspot2"  , new PointData[] { new PointData() { x=x-(dims.penaltyspot.x*scale),       y=y/2, radius=2.0f }
      }},
      { "goalarea1"  , new PointData[] { new PointData() { x=0,                                y=(y/2)-(dims.goalarea.y*scale/2) }
      , new PointData() { x=dims.goalarea.x*scale,                y=(y/2)-(dims.goalarea.y*scale/2) }
      , new PointData() { x=dims.goalarea.x*scale,                y=(y/2)+(dims.goalarea.y*scale/2) }
      , new PointData() { x=0,                                y=(y/2)+(dims.goalarea.y*scale/2) }
      }},
      { "goalarea2"  , new PointData[] { new PointData() { x=x,                                y=(y/2)-(dims.goalarea.y*scale/2) }
      , new PointData() { x=x-(dims.goalarea.x*scale),            y=(y/2)-(dims.goalarea.y*scale/2) }
      , new PointData() { x=x-(dims.goalarea.x*scale),            y=(y/2)+(dims.goalarea.y*scale/2) }
      , new PointData() { x=x,                                y=(y/2)+(dims.goalarea.y*scale/2) }
      }},
      { "goal1"  , new PointData[] { new PointData() { x=0,                                y=(y/2)-(dims.goal.y*scale/2) }
      , new PointData() { x=-(dims.goal.x*scale),             y=(y/2)-(dims.goal.y*scale/2) }
      , new PointData() { x=-(dims.goal.x*scale),             y=(y/2)+(dims.goal.y*scale/2) }
      , new PointData() { x=0,                                y=(y/2)+(dims.goal.y*scale/2) }
      }},
      { "goal2"  , new PointData[] { new PointData() { x=x,                                y=(y/2)-(dims.goal.y*scale/2) }
      , new PointData() { x=x+(dims.goal.x*scale),                y=(y/2)-(dims.goal.y*scale/2) }
      , new PointData() { x=x+(dims.goal.x*scale),                y=(y/2)+(dims.goal.y*scale/2) }
      , new PointData() { x=x,                                y=(y/2)+(dims.goal.y*scale/2) }
      }},
      { "D1"  , new PointData[] { new PointData() { x=dims.penaltyspot.x*scale,       y=y/2, radius=(dims.penwall.r*scale), startAngle=(float)(2*Math.PI-alpha), endAngle=(float)(alpha)}
      }},
      { "D2"  , new PointData[] { new PointData() { x=x-(dims.penaltyspot.x*scale),   y=y/2, radius=(dims.penwall.r*scale), startAngle=(float)(3*Math.PI-alpha), endAngle=(float)(Math.PI+alpha)}
      }},
      { "cornerarc1"  , new PointData[] { new PointData() { x=0, y=0, radius=(dims.penwall.r*scale), startAngle=0, endAngle=(float)(Math.PI/2)}
      }},
      { "cornerarc2"  , new PointData[] { new PointData() { x=x, y=0, radius=(dims.penwall.r*scale), startAngle=(float)(Math.PI/2), endAngle=(float)(Math.PI)}
      }},
      { "cornerarc3"  , new PointData[] { new PointData() { x=x, y=y, radius=(dims.penwall.r*scale), startAngle=(float)(Math.PI), endAngle=(float)(3*Math.PI/2)}
      }},
      { "cornerarc4"  , new PointData[] { new PointData() { x=0, y=y, radius=(dims.penwall.r*scale), startAngle=(float)(3.0f*Math.PI/2), endAngle=0.0f}
      }}

    };

  }
	/// <summary>
	/// One marking point: lines and polygons use only x and y, circles add radius, and arcs add
	/// start and end angles in radians; unused fields stay 0.
	/// </summary>
	public class PointData {
    public float x = 0.0f;
    public float y = 0.0f;
    public float radius = 0.0f;
    public float startAngle = 0.0f;
    public float endAngle = 0.0f;
  }

	void Start () {
		
	}
	
	void Update () {
		
	}
}
