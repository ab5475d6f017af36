/*
 * Serializable support ticket: a list of messages plus integer id, status, debug and
 * last-message-time fields.
 */
using System.Collections.Generic;

[System.Serializable]
public class TicketData
{
    public List<SupportMessage> messages = new List<SupportMessage>();
    public int debug;
    public int ticketID;
    public int lastMessageTime;
    public int status;

}
