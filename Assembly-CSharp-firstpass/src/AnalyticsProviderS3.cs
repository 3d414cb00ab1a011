/*
 * Each call copies the caller's payload, adds its own fields as strings and starts a coroutine
 * that posts the result, so calls return at once and several posts can be in flight. Configure
 * must set the host first, or each post stops before a request is built. The base class decides
 * when timed events end: StartTimedEvent parks the payload here, and EndTimedEvent takes it back
 * with the measured length.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends each analytics call as a form POST to the host and event URL given by Configure: the event
/// name, the game id and the payload as JSON. A timed event keeps its payload until it ends.
/// </summary>
public class AnalyticsProviderS3 : AnalyticsProvider
{
	private string _host;

	private string _eventUrl;

	private string _gameId;

	/// <summary>
	/// Keyed by event id, so starting the same event again replaces its parked payload; entries
	/// leave on end or cancel.
	/// </summary>
	private readonly Dictionary<string, Dictionary<string, object>> _pendingTimedEvents = new Dictionary<string, Dictionary<string, object>>();

	public void Configure(string host, string eventUrl, string gameId)
	{
		_host = host;
		_eventUrl = eventUrl;
		_gameId = gameId;
	}

	public override void StartOrResumeSession(string userName, Dictionary<string, object> payload = null)
	{
		// A second start while a session runs is ignored, with its user and payload, until
		// EndSession clears the flag.
		if (!_sessionStarted)
		{
			// Copied so the added user field never lands in the caller's dictionary.
			Dictionary<string, object> data = Copy(payload);
			data["user"] = userName;
			StartCoroutine(SendEventPOST("session_start", data));
			_sessionStarted = true;
		}
	}

	public override void EndSession(Dictionary<string, object> payload = null)
	{
		if (_sessionStarted)
		{
			StartCoroutine(SendEventPOST("session_end", Copy(payload)));
			_sessionStarted = false;
		}
	}

	public override void Purchase(string item, string currency, int cost, int quantity, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> data = Copy(payload);
		data["item"] = item;
		data["currency"] = currency;
		data["cost"] = cost.ToString();
		data["quantity"] = quantity.ToString();
		StartCoroutine(SendEventPOST("purchase", data));
	}

	public override void BuyIn(float rewardAmount, string rewardCurrency, int cost, string paymentProvider, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> data = Copy(payload);
		data["reward_amount"] = rewardAmount.ToString();
		data["reward_currency"] = rewardCurrency;
		data["cost"] = cost.ToString();
		data["payment_provider"] = paymentProvider;
		StartCoroutine(SendEventPOST("buy_in", data));
	}

	public override void CurrencyGiven(int givenAmount, string givenCurrency, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> data = Copy(payload);
		data["given_amount"] = givenAmount.ToString();
		data["given_currency"] = givenCurrency;
		StartCoroutine(SendEventPOST("currency_given", data));
	}

	public override void User(Dictionary<string, object> payload = null)
	{
		StartCoroutine(SendEventPOST("user", Copy(payload)));
	}

	protected override void SendEvent(AnalyticsEventType type, Dictionary<string, object> payload = null)
	{
		StartCoroutine(SendEventPOST(type.EventId, Copy(payload)));
	}

	protected override void StartTimedEvent(AnalyticsEventType type, Dictionary<string, object> payload = null)
	{
		_pendingTimedEvents[type.EventId] = Copy(payload);
	}

	protected override void EndTimedEvent(AnalyticsEventType type, float length)
	{
		Dictionary<string, object> data;
		// Nothing is sent when no payload is parked, as after a cancel.
		if (_pendingTimedEvents.TryGetValue(type.EventId, out data))
		{
			_pendingTimedEvents.Remove(type.EventId);
			// Set after the payload's entries are copied, so a payload key of the same name is
			// overwritten.
			data["time_length"] = length.ToString();
			StartCoroutine(SendEventPOST(type.EventId, data));
		}
	}

	protected override void SendTimedEvent(AnalyticsEventType type, long secs)
	{
		// Needs no prior start and posts only the length, e.g. 90000 ms arrives here as 90
		// seconds; any parked payload stays.
		LogTimedEventOverride(type, secs);
	}

	protected override void CancelTimedEvent(AnalyticsEventType type)
	{
		_pendingTimedEvents.Remove(type.EventId);
	}

	public override void LogTimedEventOverride(AnalyticsEventType type, float time)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["time_length"] = time.ToString();
		StartCoroutine(SendEventPOST(type.EventId, data));
	}

	private static Dictionary<string, object> Copy(Dictionary<string, object> payload)
	{
		// A new dictionary each time, so added fields change only the copy, though the values
		// themselves are shared.
		return (payload == null) ? new Dictionary<string, object>() : new Dictionary<string, object>(payload);
	}

	private IEnumerator<WWW> SendEventPOST(string eventName, Dictionary<string, object> payload)
	{
		// Without a configured host nothing is sent.
		if (string.IsNullOrEmpty(_host))
		{
			yield break;
		}
		WWWForm requestForm = new WWWForm();
		requestForm.AddField("event", eventName);
		requestForm.AddField("game_id", _gameId);
		requestForm.AddField("payload", payload.toJson());
		// Host and event URL are joined with no separator; the yield waits for the request to
		// finish before the using block disposes it.
		using (WWW request = new WWW(_host + _eventUrl, requestForm))
		{
			yield return request;
		}
	}
}
