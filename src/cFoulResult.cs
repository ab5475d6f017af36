/*
 * Carries one foul check's outcome, a foul level, card state, danger score and referee state, all
 * set together by the constructor.
 */
using SimpleJSON;

public class cFoulResult
{
    public int isFoul;
    public int cardState;
    public float dangerLevel;
    public int refState;
    public cFoulResult(int isFoul, int cardState, float dangerLevel, int refState)
    {
        this.isFoul = isFoul;
        this.cardState = cardState;
        this.dangerLevel = dangerLevel;
        this.refState = refState;
    }
}
