using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One analytics service. Misara calls the Do* entry points; this class keeps the start time of each
/// timed event in game time and passes the measured length to the provider's own calls.
/// </summary>
public abstract class AnalyticsProvider : MonoBehaviour
{
	private const long OneDaySeconds = 24 * 60 * 60;

	public bool _active;

	protected bool _sessionStarted;

	private readonly Dictionary<string, float> _timedEventStarts = new Dictionary<string, float>();

	public bool IsActive()
	{
		return _active;
	}

	protected void Init()
	{
		_sessionStarted = false;
		_timedEventStarts.Clear();
	}

	public void DoSendEvent(AnalyticsEventType type, Dictionary<string, object> payload = null)
	{
		if (type.IsTimed)
		{
			_timedEventStarts[type.EventId] = Time.time;
			StartTimedEvent(type, payload);
		}
		else
		{
			SendEvent(type, payload);
		}
	}

	public void DoEndTimedEvent(AnalyticsEventType type)
	{
		float length;
		if (TakeLength(type, out length))
		{
			EndTimedEvent(type, length);
		}
	}

	/// <summary>
	/// Ends a timed event whose length counts at most one day.
	/// </summary>
	public void DoEndTimedEventOneDay(AnalyticsEventType type)
	{
		float length;
		if (TakeLength(type, out length))
		{
			EndTimedEvent(type, Math.Min(length, OneDaySeconds));
		}
	}

	/// <summary>
	/// Sends a length measured by the caller in milliseconds, as whole seconds of at most one day.
	/// </summary>
	public void DoSendTimedEventOneDay(AnalyticsEventType type, long ms)
	{
		SendTimedEvent(type, Math.Min(ms / 1000, OneDaySeconds));
	}

	public void DoCancelTimedEvent(AnalyticsEventType type)
	{
		_timedEventStarts.Remove(type.EventId);
		CancelTimedEvent(type);
	}

	private bool TakeLength(AnalyticsEventType type, out float length)
	{
		float start;
		length = 0f;
		if (!_timedEventStarts.TryGetValue(type.EventId, out start))
		{
			return false;
		}
		_timedEventStarts.Remove(type.EventId);
		length = Time.time - start;
		return true;
	}

	public abstract void StartOrResumeSession(string userName, Dictionary<string, object> payload = null);

	public abstract void EndSession(Dictionary<string, object> payload = null);

	public abstract void Purchase(string item, string currency, int cost, int quantity, Dictionary<string, object> payload = null);

	public abstract void BuyIn(float rewardAmount, string rewardCurrency, int cost, string paymentProvider, Dictionary<string, object> payload = null);

	public abstract void CurrencyGiven(int givenAmount, string givenCurrency, Dictionary<string, object> payload = null);

	public abstract void User(Dictionary<string, object> payload = null);

	public abstract void LogTimedEventOverride(AnalyticsEventType type, float time);

	protected abstract void SendEvent(AnalyticsEventType type, Dictionary<string, object> payload = null);

	protected abstract void StartTimedEvent(AnalyticsEventType type, Dictionary<string, object> payload = null);

	protected abstract void EndTimedEvent(AnalyticsEventType type, float length);

	protected abstract void SendTimedEvent(AnalyticsEventType type, long secs);

	protected abstract void CancelTimedEvent(AnalyticsEventType type);
}
