/// <summary>
/// One serializable support message: its text, an integer timestamp and an isCust flag.
/// </summary>
[System.Serializable]
public class SupportMessage
{
    public bool isCust;
    public string message;
    public int timestamp;
}
