/*
 * Sends game analytics events to several providers at once. MisaraConfigurer, on Awake, collects
 * every AnalyticsProvider in the scene and hands them to Misara. Misara's static methods then
 * forward each call to the providers whose IsActive() is true, so Configure must run before any of
 * those calls. AnalyticsProviderSwrve turns each call into a form POST: it copies the default
 * parameters (api key from ParseAnalyticsConfig, hashed user), adds fields and a JSON payload, and
 * holds timed events until they end or are cancelled. AnalyticsUserConfig derives a user id from a
 * UserIdSource, and LinearToExponentialScale buckets values linearly and then on a log scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Every request starts from a fresh copy of _defaultParameters, so fields added for one event
/// never show up in later ones. Every value must be a string, because SendEventPOST casts each
/// value to string; for that reason numbers are converted with ToString first.
/// </summary>
public class AnalyticsProviderSwrve : AnalyticsProvider
{
	/// <summary>
	/// The event name is appended directly to this base URL, for example _eventsUrl + "purchase",
	/// so any separator has to be part of the stored value.
	/// </summary>
	public string _eventsUrl;

	public string _debugEventsUrl;

	/// <summary>
	/// When true, every request goes to _debugEventsUrl instead of _eventsUrl.
	/// </summary>
	public bool _debugMode;

	/// <summary>
	/// Set only when a non-empty username reaches StartOrResumeSession. It holds 32 uppercase hex
	/// characters from CalculateMD5Hash.
	/// </summary>
	private string _userId;

	/// <summary>
	/// Requests built by StartTimedEvent, keyed by event id, waiting for EndTimedEvent or
	/// CancelTimedEvent; starting the same id again replaces the earlier entry.
	/// </summary>
	private Dictionary<string, Dictionary<string, object>> _pendingTimedEvents;

	/// <summary>
	/// Holds only api_key and user, which are sent with every request; "user" stays empty until a
	/// session starts with a username.
	/// </summary>
	private Dictionary<string, object> _defaultParameters;

	protected void Awake()
	{
		// When _active is false nothing is created, so both dictionaries remain null.
		if (_active)
		{
			Init();
			_pendingTimedEvents = new Dictionary<string, Dictionary<string, object>>();
			_defaultParameters = new Dictionary<string, object>();
			_defaultParameters.Add("api_key", ParseAnalyticsConfig.SwrveApiKey());
			_defaultParameters.Add("user", string.Empty);
		}
	}

	public override void StartOrResumeSession(string userName, Dictionary<string, object> payload = null)
	{
		// A second start is ignored until EndSession clears _sessionStarted.
		if (!_sessionStarted)
		{
			if (payload == null)
			{
				payload = new Dictionary<string, object>();
			}
			// A null userName throws here. An empty one keeps the previous _userId, so the "user"
			// field stays as it was (empty before the first named session).
			if (userName.Length > 0)
			{
				Debug.Log("Starting session for username: " + userName);
				_userId = CalculateMD5Hash(userName);
				_defaultParameters["user"] = _userId;
			}
			Debug.Log("User logged in: " + _userId);
			Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
			// payload was replaced with an empty dictionary above when null, so swrve_payload is
			// always sent on session start.
			if (payload != null)
			{
				dictionary.Add("swrve_payload", payload.toJson());
			}
			StartCoroutine(SendEventPOST("session_start", dictionary));
			_sessionStarted = true;
		}
	}

	public override void EndSession(Dictionary<string, object> payload = null)
	{
		// Does nothing unless a session is open, so session_end is never sent twice in a row.
		if (_sessionStarted)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
			if (payload != null)
			{
				dictionary.Add("swrve_payload", payload.toJson());
			}
			StartCoroutine(SendEventPOST("session_end", dictionary));
			_sessionStarted = false;
		}
	}

	public override void Purchase(string item, string currency, int cost, int quantity, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		dictionary.Add("item", item);
		dictionary.Add("currency", currency);
		dictionary.Add("cost", cost.ToString());
		dictionary.Add("quantity", quantity.ToString());
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		StartCoroutine(SendEventPOST("purchase", dictionary));
	}

	public override void BuyIn(float rewardAmount, string rewardCurrency, int cost, string paymentProvider, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		// float.ToString follows the current culture, so 1.5 can be sent as "1,5" where the comma
		// is the decimal separator.
		dictionary.Add("reward_amount", rewardAmount.ToString());
		dictionary.Add("reward_currency", rewardCurrency);
		dictionary.Add("cost", cost.ToString());
		dictionary.Add("payment_provider", paymentProvider);
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		StartCoroutine(SendEventPOST("buy_in", dictionary));
	}

	public override void CurrencyGiven(int givenAmount, string givenCurrency, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		dictionary.Add("given_amount", givenAmount.ToString());
		dictionary.Add("given_currency", givenCurrency);
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		StartCoroutine(SendEventPOST("currency_given", dictionary));
	}

	public override void User(Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		StartCoroutine(SendEventPOST("user", dictionary));
	}

	/// <summary>
	/// Plain events post to the "event" endpoint with the event id in the "name" field.
	/// </summary>
	protected override void SendEvent(AnalyticsEventType type, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		dictionary.Add("name", type.EventId);
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		StartCoroutine(SendEventPOST("event", dictionary));
	}

	/// <summary>
	/// Builds the whole request now and only stores it, so the user and payload are captured at
	/// start time and nothing goes out until EndTimedEvent.
	/// </summary>
	protected override void StartTimedEvent(AnalyticsEventType type, Dictionary<string, object> payload = null)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		dictionary.Add("name", type.EventId);
		if (payload != null)
		{
			dictionary.Add("swrve_payload", payload.toJson());
		}
		_pendingTimedEvents[type.EventId] = dictionary;
	}

	/// <summary>
	/// An id with no pending entry (never started, already ended or cancelled) is ignored. Example:
	/// a start with payload {"level":"3"} ended with length 12.5 decodes the stored JSON, adds
	/// time_length "12.5", re-encodes it, posts it and drops the entry.
	/// </summary>
	protected override void EndTimedEvent(AnalyticsEventType type, float length)
	{
		if (_pendingTimedEvents.ContainsKey(type.EventId))
		{
			Dictionary<string, object> dictionary = _pendingTimedEvents[type.EventId];
			Dictionary<string, object> payloadData = new Dictionary<string, object>();
			if (dictionary.ContainsKey("swrve_payload"))
			{
				// The stored payload is decoded back (MiniJSON gives a Hashtable) and copied into a
				// dictionary so time_length can be merged into it.
				payloadData = ((Hashtable)MiniJSON.jsonDecode((string)dictionary["swrve_payload"])).Cast<DictionaryEntry>().ToDictionary((DictionaryEntry entry) => (string)entry.Key, (DictionaryEntry entry) => entry.Value);
			}
			// Dictionary.Add throws if the start payload already had a time_length key.
			payloadData.Add("time_length", length.ToString());
			if (dictionary.ContainsKey("swrve_payload"))
			{
				dictionary["swrve_payload"] = payloadData.toJson();
			}
			else
			{
				dictionary.Add("swrve_payload", payloadData.toJson());
			}
			StartCoroutine(SendEventPOST("event", dictionary));
			// Removing the entry means a second EndTimedEvent for the same id sends nothing.
			_pendingTimedEvents.Remove(type.EventId);
		}
	}

	/// <summary>
	/// Sends right away with the given time, without touching _pendingTimedEvents.
	/// </summary>
	protected override void SendTimedEvent(AnalyticsEventType type, long secs)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		dictionary.Add("name", type.EventId);
		Dictionary<string, object> payloadData = new Dictionary<string, object>();
		payloadData.Add("time_length", secs.ToString());
		dictionary.Add("swrve_payload", payloadData.toJson());
		StartCoroutine(SendEventPOST("event", dictionary));
	}

	protected override void CancelTimedEvent(AnalyticsEventType type)
	{
		// Drops a pending timed event without sending anything.
		if (_pendingTimedEvents.ContainsKey(type.EventId))
		{
			_pendingTimedEvents.Remove(type.EventId);
		}
	}

	/// <summary>
	/// Sends a timed event right away with time as time_length, without any pending entry or start
	/// payload.
	/// </summary>
	public override void LogTimedEventOverride(AnalyticsEventType type, float time)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(_defaultParameters);
		Dictionary<string, object> payloadData = new Dictionary<string, object>();
		payloadData.Add("time_length", time.ToString());
		dictionary.Add("name", type.EventId);
		if (dictionary.ContainsKey("swrve_payload"))
		{
			dictionary["swrve_payload"] = payloadData.toJson();
		}
		else
		{
			dictionary.Add("swrve_payload", payloadData.toJson());
		}
		StartCoroutine(SendEventPOST("event", dictionary));
	}

	/// <summary>
	/// Runs as a coroutine through StartCoroutine. Yielding the WWW suspends it until the request
	/// finishes, and the using block then disposes the request.
	/// </summary>
	private IEnumerator<WWW> SendEventPOST(string eventName, Dictionary<string, object> parameters)
	{
		WWWForm requestForm = new WWWForm();
		string url = ((!_debugMode) ? _eventsUrl : _debugEventsUrl);
		foreach (KeyValuePair<string, object> entry in parameters)
		{
			// Throws InvalidCastException for any non-string value, which is why callers convert
			// numbers before adding them.
			requestForm.AddField(entry.Key, (string)entry.Value);
		}
		using (WWW request = new WWW(url + eventName, requestForm))
		{
			yield return request;
		}
	}

	/// <summary>
	/// Encoding.ASCII replaces non-ASCII characters with '?', so names that differ only in such
	/// characters hash the same. "X2" turns the 16 digest bytes into 32 uppercase hex characters.
	/// </summary>
	private string CalculateMD5Hash(string input)
	{
		MD5 md5 = MD5.Create();
		byte[] bytes = Encoding.ASCII.GetBytes(input);
		byte[] hashBytes = md5.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			stringBuilder.Append(hashBytes[i].ToString("X2"));
		}
		return stringBuilder.ToString();
	}
}
/// <summary>
/// Provides the analytics user id from a UserIdSource. The inspector settings choose how to read
/// the raw id and whether to hash it.
/// </summary>
public class AnalyticsUserConfig : MonoBehaviour, UserIdProvider
{
	private enum HashingType
	{
		None,
		SHA1_AsHexDigitString
	}

	private enum UserIdType
	{
		NumericId,
		StringId
	}

	[SerializeField]
	private UserIdType userIdConvertType;

	[SerializeField]
	private UserIdSource userIdSource;

	[SerializeField]
	private HashingType hashType = HashingType.SHA1_AsHexDigitString;

	private void Awake()
	{
		// When no source is assigned in the inspector, the first UserIdSource returned from the
		// scene is used; with none found, Awake throws.
		if (userIdSource == null)
		{
			UserIdSource[] sources = FindObjectsOfType(typeof(UserIdSource)) as UserIdSource[];
			if (sources.Length > 0)
			{
				userIdSource = sources[0];
				if (sources.Length > 1)
				{
					Debug.LogWarning("There are multiple user id providers instantiated for analytics: Using first one only");
				}
			}
		}
		if (userIdSource == null)
		{
			throw new InvalidOperationException("User ID source script has not been initialized. Cannot get user id");
		}
	}

	/// <summary>
	/// The source must return a boxed uint for NumericId or a string for StringId; anything else
	/// fails the cast. For example, numeric id 5 hashes its four BitConverter bytes (05 00 00 00 on
	/// little-endian platforms), and with HashingType.None it returns "5".
	/// </summary>
	public string getUserId()
	{
		object gameUserId = userIdSource.getGameUserId();
		string plainId = null;
		string result = null;
		byte[] userIdBytes = null;
		if (userIdConvertType == UserIdType.NumericId)
		{
			uint numericId = (uint)gameUserId;
			userIdBytes = BitConverter.GetBytes(numericId);
			plainId = numericId.ToString();
		}
		else if (userIdConvertType == UserIdType.StringId)
		{
			string stringId = (string)gameUserId;
			userIdBytes = Encoding.UTF8.GetBytes(stringId);
			plainId = stringId;
		}
		if (hashType == HashingType.SHA1_AsHexDigitString)
		{
			// SHA1 gives 20 bytes, which become 40 lowercase hex characters.
			result = getHashedUserId(userIdBytes);
		}
		else if (hashType == HashingType.None)
		{
			result = plainId;
		}
		return result;
	}

	private string getHashedUserId(byte[] useridBytes)
	{
		SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		byte[] hashBytes = sha1.ComputeHash(useridBytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			stringBuilder.Append(hashBytes[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}
}
/// <summary>
/// Static entry point for game code, set up through Configure. Each forwarding call builds its own
/// AnalyticsEventType for each provider.
/// </summary>
public class Misara
{
	private static AnalyticsProvider[] providers;

	/// <summary>
	/// Set before any provider is called, even when no provider is active.
	/// </summary>
	public static bool IsInSession { get; private set; }

	public static void Configure(AnalyticsProvider[] providers)
	{
		Misara.providers = providers;
	}

	public static void StartSession(string username, Dictionary<string, object> payload = null)
	{
		IsInSession = true;
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.StartOrResumeSession(username, payload);
			}
		}
	}

	public static void EndSession(Dictionary<string, object> payload = null)
	{
		IsInSession = false;
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.EndSession(payload);
			}
		}
	}

	public static void SendEvent(string name, Dictionary<string, object> payload = null)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoSendEvent(new AnalyticsEventType(name, false), payload);
			}
		}
	}

	public static void Purchase(string item, string currency, int cost, int quantity, Dictionary<string, object> payload = null)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.Purchase(item, currency, cost, quantity, payload);
			}
		}
	}

	/// <summary>
	/// Same as SendEvent apart from passing true as the second AnalyticsEventType argument.
	/// </summary>
	public static void StartTimedEvent(string name, Dictionary<string, object> payload = null)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoSendEvent(new AnalyticsEventType(name, true), payload);
			}
		}
	}

	public static void EndTimedEventOneDay(string name, Dictionary<string, object> payload = null)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoEndTimedEventOneDay(new AnalyticsEventType(name, true));
			}
		}
	}

	public static void SendTimedEventOneDay(string name, long milliS, Dictionary<string, object> payload = null)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoSendTimedEventOneDay(new AnalyticsEventType(name, false), milliS);
			}
		}
	}

	public static void EndTimedEvent(string name)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoEndTimedEvent(new AnalyticsEventType(name, true));
			}
		}
	}

	public static void LogTimedEventOverride(string name, float decaSeconds)
	{
		Debug.Log("Misara: LogTimedEventOverride: " + name + "    " + decaSeconds);
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				Debug.Log("Logging event of type: " + name + "    ds : " + decaSeconds);
				analyticsProvider.LogTimedEventOverride(new AnalyticsEventType(name, true), decaSeconds);
			}
		}
	}

	public static void CancelTimedEvent(string name)
	{
		foreach (AnalyticsProvider analyticsProvider in providers)
		{
			if (analyticsProvider.IsActive())
			{
				analyticsProvider.DoCancelTimedEvent(new AnalyticsEventType(name, true));
			}
		}
	}
}
/// <summary>
/// Chooses the development or production config and registers the scene's providers with Misara on
/// Awake.
/// </summary>
public class MisaraConfigurer : MonoBehaviour
{
	[SerializeField]
	private AnalyticsConfigS3 developmentConfig;

	[SerializeField]
	private AnalyticsConfigS3 productionConfig;

	private AnalyticsProviderS3 _s3AnalyticsProvider;

	private void Awake()
	{
		Debug.Log("configurer awaking");
		AnalyticsConfigS3 config = GetConfig();
		Debug.Log("attempted to get config");
		AnalyticsProvider[] foundProviders = FindObjectsOfType(typeof(AnalyticsProvider)) as AnalyticsProvider[];
		Debug.Log("found providers");
		// The exact-type check means a subclass of AnalyticsProviderS3 is not picked up here.
		_s3AnalyticsProvider = (AnalyticsProviderS3)foundProviders.Where((AnalyticsProvider prov) => prov.GetType() == typeof(AnalyticsProviderS3)).FirstOrDefault();
		if (_s3AnalyticsProvider != null)
		{
			// An active S3 provider is configured from the chosen config; an inactive one is taken
			// out of the list handed to Misara.
			if (_s3AnalyticsProvider._active)
			{
				_s3AnalyticsProvider.Configure(config.s3Hostname, config.s3EventUrl, config.CyletraGameId);
			}
			else
			{
				foundProviders = (from prov in foundProviders
					where prov.GetType() != typeof(AnalyticsProviderS3)
					select prov).ToArray();
				Debug.LogWarning("Analytics S3 Provider not configured. Not adding to Misara");
			}
		}
		// The other providers are passed whether active or not; Misara checks IsActive() on each
		// call.
		Misara.Configure(foundProviders);
	}

	private AnalyticsConfigS3 GetConfig()
	{
		// Debug.isDebugBuild is true in the editor and in development builds.
		if (Debug.isDebugBuild)
		{
			return developmentConfig;
		}
		return productionConfig;
	}
}
public static class ParseAnalyticsConfig
{
	private static int _swrveGameId;

	private static string _swrveApiKey = string.Empty;

	private static string _flurryApiKey = string.Empty;

	private static string _cyletraGameId = string.Empty;

	private static string _s3HostName = string.Empty;

	private static string _s3EventUrl = string.Empty;

	private static string _ddna_apiKey = string.Empty;

	private static string _ddna_dev_apiKey = string.Empty;

	private static string _ddna_collectUrl = string.Empty;

	private static string _ddna_engageUrl = string.Empty;

	public static string DeltaDNAApiKey()
	{
		// Each getter parses again only while its own field is empty. ParseFile returns early once
		// CyletraGameId is set, so a key missing from the file stays empty.
		if (_ddna_apiKey == string.Empty)
		{
			ParseFile();
		}
		return _ddna_apiKey;
	}

	public static string DeltaDNADevApiKey()
	{
		if (_ddna_dev_apiKey == string.Empty)
		{
			ParseFile();
		}
		return _ddna_dev_apiKey;
	}

	public static string DeltaDNACollectUrl()
	{
		if (_ddna_collectUrl == string.Empty)
		{
			ParseFile();
		}
		return _ddna_collectUrl;
	}

	public static string DeltaDNAEngageUrl()
	{
		if (_ddna_engageUrl == string.Empty)
		{
			ParseFile();
		}
		return _ddna_engageUrl;
	}

	public static string SwrveApiKey()
	{
		if (_swrveApiKey == string.Empty)
		{
			ParseFile();
		}
		return _swrveApiKey;
	}

	/// <summary>
	/// Zero means not yet loaded, so a config without SwrveGameId keeps returning 0.
	/// </summary>
	public static int SwrveGameId()
	{
		if (_swrveGameId == 0)
		{
			ParseFile();
		}
		return _swrveGameId;
	}

	public static string FlurryApiKey()
	{
		if (_flurryApiKey == string.Empty)
		{
			ParseFile();
		}
		return _flurryApiKey;
	}

	/// <summary>
	/// These three call ParseFile every time and rely on its own guard to skip reloading.
	/// </summary>
	public static string CyletraGameId()
	{
		ParseFile();
		return _cyletraGameId;
	}

	public static string S3HostName()
	{
		ParseFile();
		return _s3HostName;
	}

	public static string S3EventUrl()
	{
		ParseFile();
		return _s3EventUrl;
	}

	private static void ParseFile()
	{
		// Loading and parsing happen only until CyletraGameId gets a value. If the file lacks that
		// key, every call reloads the resource.
		if (_cyletraGameId == null || _cyletraGameId.Equals(string.Empty))
		{
			// If the resource is missing, nothing is set and every getter returns its empty
			// default.
			TextAsset textAsset = Resources.Load("analyticsConfig") as TextAsset;
			if (textAsset != null)
			{
				// The text must be a JSON object. Any key that is missing leaves its field
				// unchanged.
				Hashtable hashtable = (Hashtable)MiniJSON.jsonDecode(textAsset.text);
				if (hashtable.ContainsKey("CyletraGameId"))
				{
					_cyletraGameId = hashtable["CyletraGameId"].ToString();
				}
				if (hashtable.ContainsKey("S3HostName"))
				{
					_s3HostName = hashtable["S3HostName"].ToString();
				}
				if (hashtable.ContainsKey("S3EventUrl"))
				{
					_s3EventUrl = hashtable["S3EventUrl"].ToString();
				}
				if (hashtable.ContainsKey("SwrveApiKey"))
				{
					_swrveApiKey = hashtable["SwrveApiKey"].ToString();
				}
				if (hashtable.ContainsKey("SwrveGameId"))
				{
					// int.Parse throws FormatException if the value's text is not an integer.
					_swrveGameId = int.Parse(hashtable["SwrveGameId"].ToString());
				}
				if (hashtable.ContainsKey("FlurryApiKey"))
				{
					_flurryApiKey = hashtable["FlurryApiKey"].ToString();
				}
				if (hashtable.ContainsKey("DdnaApiKey"))
				{
					_ddna_apiKey = hashtable["DdnaApiKey"].ToString();
				}
				if (hashtable.ContainsKey("DdnaDevApiKey"))
				{
					_ddna_dev_apiKey = hashtable["DdnaDevApiKey"].ToString();
				}
				if (hashtable.ContainsKey("DdnaCollectUrl"))
				{
					_ddna_collectUrl = hashtable["DdnaCollectUrl"].ToString();
				}
				if (hashtable.ContainsKey("DdnaEngageUrl"))
				{
					_ddna_engageUrl = hashtable["DdnaEngageUrl"].ToString();
				}
			}
		}
	}
}
/// <summary>
/// Maps a data value to a scale point. Values below linearDataPointCount are rounded up to whole
/// numbers. Above that, the remaining points are spaced evenly in log10 from startOfScale to
/// scaleMax, and the value snaps down to the point below it.
/// </summary>
public class LinearToExponentialScale
{
	private int maxDataPoints;

	private int linearDataPointCount;

	private int startOfScale;

	private int scaleMax;

	public LinearToExponentialScale(int maxDataPoints, int linearDataPoints, int startOfScale, int scaleMax)
	{
		if (linearDataPoints > maxDataPoints)
		{
			throw new Exception("API Misuse: No. of linear data points must not exceed maximum data points for entire scale");
		}
		linearDataPointCount = linearDataPoints;
		this.maxDataPoints = maxDataPoints;
		this.startOfScale = startOfScale;
		this.scaleMax = scaleMax;
	}

	/// <summary>
	/// Example with max 10, linear 5, start 10, scaleMax 1000: five log points, step (3 − 1) / 5 =
	/// 0.4. Value 3.2 gives 4. Value 150 gives point 2.94, truncated to 2, so 10^1.8 ≈ 63. Value
	/// 5000 gives 1000.
	/// </summary>
	public int getScalePointValueForDataValue(double dataValue)
	{
		if (dataValue < linearDataPointCount)
		{
			return (int)Math.Ceiling(dataValue);
		}
		int exponentialPoints = maxDataPoints - linearDataPointCount;
		int dataPoint = findDataPointForValue(scaleMax, exponentialPoints, startOfScale, dataValue);
		return (int)getValueForDataPointNo(startOfScale, scaleMax, exponentialPoints, dataPoint);
	}

	/// <summary>
	/// Computes 10^(log10(start) + n × step) and rounds it to the nearest whole number.
	/// </summary>
	private double getValueForDataPointNo(int startOfScale, float scaleMax, int nDataPoints, int dataPointN)
	{
		double logMax = Math.Log10(scaleMax);
		double step = (logMax - Math.Log10(startOfScale)) / (nDataPoints * 1f);
		double offset = dataPointN * step;
		double logValue = Math.Log10(startOfScale) + offset;
		double value = Math.Pow(10.0, logValue);
		return Math.Round(value);
	}

	/// <summary>
	/// Values below startOfScale give a negative point, which the int cast truncates toward zero.
	/// For example, 5 gives −0.75, then 0, which maps to startOfScale.
	/// </summary>
	private int findDataPointForValue(float scaleMax, int nDataPoints, int startOfScale, double dataValue)
	{
		double logStart = Math.Log10(startOfScale);
		double logMax = Math.Log10(scaleMax);
		double step = (logMax - Math.Log10(startOfScale)) / (nDataPoints * 1f);
		// Values above scaleMax take the last data point, which returns scaleMax.
		double dataPoint = nDataPoints;
		if (dataValue <= scaleMax)
		{
			double logValue = Math.Log10(dataValue);
			dataPoint = (logValue - logStart) / step;
		}
		return (int)dataPoint;
	}
}
/// <summary>
/// Subclasses override getGameUserId to supply the raw id that AnalyticsUserConfig reads; the base
/// version always throws.
/// </summary>
public class UserIdSource : MonoBehaviour
{
	public virtual object getGameUserId()
	{
		throw new InvalidOperationException("This class must be overriden to provide a source user id for the game");
	}
}
