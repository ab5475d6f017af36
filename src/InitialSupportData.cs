/// <summary>
/// Serializable wrapper holding a single TicketData under the field ticketData.
/// </summary>
[System.Serializable]
public class InitialSupportData
{
    public TicketData ticketData;
}
