/// <summary>
/// Names one analytics event. A timed event is started by DoSendEvent and measured until it ends.
/// </summary>
public class AnalyticsEventType
{
	public string EventId { get; private set; }

	public bool IsTimed { get; private set; }

	public AnalyticsEventType(string name, bool timed)
	{
		EventId = name;
		IsTimed = timed;
	}
}
