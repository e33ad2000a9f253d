/*
 * Holds one log entry, which ConnectorLogger formats into a single line; string fields start empty
 * rather than null.
 */
using System;

namespace Connector.Logger.Models;

public class MessageModel
{
    public DateTime ActionTime { get; set; }
    public string ActionName { get; set; } = string.Empty;
    public string ExchangeName { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    
    public MessageModel()
    {
        
    }

}
