/*
 * Grants 20 gold once per PlayerPrefs store, tracked by a persisted flag, and tops gold up to 1
 * whenever it is zero at startup or on entering the main menu or results screen.
 */
using UnityEngine;

public class RewardsController : MonoBehaviour
{
	const int initialGold = 20;
	public static bool WasInitialGoldGiven
	{
		get
		{
			return PlayerPrefs.GetInt( "InitalGoldGiven", 0 ) != 0;
		}
		private set
		{
			PlayerPrefs.SetInt( "InitalGoldGiven", value ? 1 : 0 );
		}
	}

	void Start()
	{
		// This runs before the zero check, so a new player ends with 20 gold, not 21.
		if( !WasInitialGoldGiven )
		{
			LocalPlayerStats.AddGold( initialGold );
			WasInitialGoldGiven = true;
		}
		FlowController.onEnterMainMenu += GiftOneGoldIfZero;
		FlowController.onEnterResultsScreen += GiftOneGoldIfZero;
		GiftOneGoldIfZero();
	}

	void OnDestroy()
	{
		FlowController.onEnterMainMenu -= GiftOneGoldIfZero;
		FlowController.onEnterResultsScreen -= GiftOneGoldIfZero;
	}

	void GiftOneGoldIfZero()
	{
		if( LocalPlayerStats.Gold == 0 )
		{
			LocalPlayerStats.AddGold( 1 );
		}
	}
}
