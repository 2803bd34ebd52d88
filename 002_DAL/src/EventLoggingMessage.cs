namespace DAL
{
    /// <summary>
    /// event logging message
    /// </summary>
    internal class EventLoggingMessage
    {
    }
}
