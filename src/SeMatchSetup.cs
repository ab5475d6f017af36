/// <summary>
/// Holds fixed pitch sizes in the nested Dims class, which seGfx creates to scale its markings. x,
/// y and z hold lengths and r holds radii, and any component a field does not set stays 0.
/// </summary>
public class SeMatchSetup : UnityEngine.MonoBehaviour {
	
	public class Dims {
		
    public DimInfo pitchmin = new DimInfo { x = 90,  y = 45};
    public DimInfo pitchmax = new DimInfo { x = 120, y = 90};
		public DimInfo penaltyarea = new DimInfo { x = 16.5f, y=40.3f};
		public DimInfo goalarea = new DimInfo { x = 5.5f, y = 18.3f};
		public DimInfo penaltyspot = new DimInfo { x = 11 };
		public DimInfo goal = new DimInfo { x = 2, y = 7.32f, z = 2.44f };
		public DimInfo post = new DimInfo { r=0.05f };
		public DimInfo centrecircle = new DimInfo { r = 9.15f };
		/// <summary>
		/// wall, cornerwall and penwall share one radius; seGfx reads penwall.r for both the D arcs
		/// and the corner arcs.
		/// </summary>
		public DimInfo wall = new DimInfo { r = 9.15f };
		public DimInfo cornerwall = new DimInfo { r = 9.15f };
		public DimInfo penwall = new DimInfo { r = 9.15f };
    public DimInfo cornerarc = new DimInfo { r = (9.15f/10.0f) };

    public class DimInfo    {
      public float x = 0.0f;
      public float y = 0.0f;
      public float z = 0.0f;
      public float r = 0.0f;
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
