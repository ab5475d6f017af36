/// <summary>
/// Plain data holder pairing a float time with an integer next-state value.
/// </summary>
public class cCelebratingResult {
    public float time;
    public int nextState;
}
