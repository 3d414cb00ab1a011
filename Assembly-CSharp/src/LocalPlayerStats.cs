/*
 * Persists four player counters as integers in PlayerPrefs through properties with private
 * setters, so callers change them only via the Add and Take methods. The setters for wins, gold
 * and premium currency raise a matching event after each write, even when the value is unchanged,
 * while the match count raises none. The Take methods clamp at zero instead of going negative.
 */
using UnityEngine;

/// <summary>
/// Provides simple methods for accessing some player stats, using PlayerPrefs.
/// </summary>
public static class LocalPlayerStats
{
	private const string MATCHES_PLAYED_KEY = "MATCHES_PLAYED";
	private const string GOLD_STAT_KEY = "GOLD_STAT";
	private const string WINS_STAT_KEY = "WIN_STAT";
	private const string PREMIUM_CURRENCY_STAT_KEY = "PREMIUM_CURRENCY_STAT";

	public static event System.Action onGoldChanged;
	public static event System.Action onWinsChanged;
	public static event System.Action onPremiumCurrencyChanged;

	public static int MatchesPlayed
	{
		get
		{
			return PlayerPrefs.GetInt( MATCHES_PLAYED_KEY, 0 );
		}
		private set
		{
			PlayerPrefs.SetInt( MATCHES_PLAYED_KEY, value );
		}
	}

	public static void AddMatchPlayed()
	{
		MatchesPlayed++;
	}

	public static int Wins
	{
		get
		{
			return PlayerPrefs.GetInt( WINS_STAT_KEY, 0 );
		}
		private set
		{
			PlayerPrefs.SetInt( WINS_STAT_KEY, value );
			onWinsChanged.SafeInvoke();
		}
	}

	public static void AddWin()
	{
		Wins++;
	}

	public static int Gold
	{
		get
		{
			return PlayerPrefs.GetInt( GOLD_STAT_KEY, 0 );
		}
		private set
		{
			PlayerPrefs.SetInt( GOLD_STAT_KEY, value );
			onGoldChanged.SafeInvoke();
		}
	}

	public static void AddGold( uint value )
	{
		Gold += (int) value;
	}

	/// <summary>
	/// Example: with Gold at 20, TakeGold(30) gives -10, which is clamped to 0, so the setter
	/// writes 0 and raises onGoldChanged.
	/// </summary>
	public static void TakeGold( uint value )
	{
		int gold = Gold;
		gold -= (int) value;
		if( gold < 0 )
			gold = 0;

		Gold = gold;
	}

	public static int Premium_Currency
	{
		get
		{
			// The overload without a default also yields 0 for a missing key.
			return PlayerPrefs.GetInt( PREMIUM_CURRENCY_STAT_KEY );
		}
		private set
		{
			PlayerPrefs.SetInt( PREMIUM_CURRENCY_STAT_KEY, value );
			onPremiumCurrencyChanged.SafeInvoke();
		}
	}

	public static void AddPremiumCurrency( uint value )
	{
		Premium_Currency += (int) value;
	}

	public static void TakePremiumCurrency( uint value )
	{
		int currency = Premium_Currency;
		currency -= (int) value;
		if( currency < 0 )
			currency = 0;

		Premium_Currency = currency;
	}

	/// <summary>
	/// Deletes the keys directly and bypasses the setters, so no change events fire, and the
	/// getters then report 0.
	/// </summary>
	public static void ClearAllStats()
	{
		PlayerPrefs.DeleteKey( WINS_STAT_KEY );
		PlayerPrefs.DeleteKey( GOLD_STAT_KEY );
		PlayerPrefs.DeleteKey( MATCHES_PLAYED_KEY );
		PlayerPrefs.DeleteKey( PREMIUM_CURRENCY_STAT_KEY );
	}
}
