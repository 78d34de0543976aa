/// <summary>
/// Outcome of composing a text message, including an unsupported device.
/// </summary>
public enum TextMessageComposeResult
{
        Cancelled = 0,
        Sent = 1,
        Failed = 2,
        NotSupportedByDevice = 3
}
