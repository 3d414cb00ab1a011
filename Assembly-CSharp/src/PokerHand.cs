using System.Collections.Generic;

/// <summary>
/// Expects exactly five cards. A sixth card overflows _cards, and any missing slot keeps value 0,
/// which the code treats as Ace.
/// </summary>
public class PokerHand
{
	public enum PokerHandRank
	{
		HighCard,
		Pair,
		TwoPairs,
		ThreeOfAKind,
		Straight,
		Flush,
		FullHouse,
		FourOfAKind,
		StraightFlush,
		RoyalFlush,
	}

	public enum ComparisonResult
	{
		Win,
		Draw,
		Loss,
	}

	/// <summary>
	/// Indexed by (int)PokerHandRank, so this list must stay in enum order.
	/// </summary>
	public static string[] PokerHandNames = new string[] {
		"High Card",
		"One Pair",
		"Two Pairs",
		"Three Of A Kind",
		"Straight",
		"Flush",
		"Full House",
		"Four Of A Kind",
		"Straight Flush",
		"Royal Flush",
	};

	public readonly CardDescriptor.Numbers[]	_cards;
	readonly PokerHandRank						_rank;
	public PokerHandRank Rank
	{ get { return _rank; } }
	
	List<CardDescriptor>	_scoringCards;
	public List<CardDescriptor> ScoringCards
	{ get { return _scoringCards; } }

	List<CardDescriptor.Numbers>	_scoringCardNumbers;

	public PokerHand( IEnumerable<CardDescriptor> cards )
	{
		_cards = new CardDescriptor.Numbers[5];
		_scoringCards = new List<CardDescriptor>();
		_scoringCardNumbers = new List<CardDescriptor.Numbers>();

		int i = 0;
		CardDescriptor.Suits? suit = null;
		bool allSameSuit = true;
		foreach(CardDescriptor card in cards)
		{
			CardDescriptor.Suits newSuit = card.Suit;
			_cards[i++] = card.Number;

			// The first card sets the suit; any card with a different suit clears the flag.
			allSameSuit &= !suit.HasValue || (newSuit == suit && suit.HasValue);
			suit = newSuit;
		}

		// Both branches leave _cards ordered so that CompareTo can compare from the last index
		// down.
		if(FormatAndCheckStraight())
		{
			if(allSameSuit)
				_rank = _cards[4] == CardDescriptor.Numbers.Ace ? PokerHandRank.RoyalFlush : PokerHandRank.StraightFlush;
			else
				_rank = PokerHandRank.Straight;

			// We don't need to check for card numbers in straights
			foreach(CardDescriptor card in cards)
			{
				_scoringCards.Add(card);
			}
		}
		else
		{
			_rank = FormatNonStraightAndGetRank(allSameSuit);
			if (allSameSuit)
			{
				// We only need to add the score cards if it's a flush
				foreach (CardDescriptor card in cards)
				{
					_scoringCards.Add(card);
				}
			}
			else
			{
				// Otherwise we iteration for all the cards
				// and add the ones whose number is in the scoring list
				CrossCheckHandWithNumbers(cards);
			}
		}
	}

	/// <summary>
	/// Copies the cards into a list so the enumerable is walked only once. A number listed once per
	/// matching card still adds each card once.
	/// </summary>
	void CrossCheckHandWithNumbers(IEnumerable<CardDescriptor> cards)
	{
		List<CardDescriptor> cardList = new List<CardDescriptor>();
		foreach (CardDescriptor card in cards)
			cardList.Add(card);

		foreach (CardDescriptor.Numbers number in _scoringCardNumbers)
		{
			foreach (CardDescriptor card in cardList)
			{
				if (card.Number == number && !ScoringCards.Contains(card))
					ScoringCards.Add(card);
			}
		}
	}

	PokerHandRank FormatNonStraightAndGetRank( bool isFlush )
	{
		// One slot per card number, so Numbers values must fall in 0 to 12.
		int[] count = new int[13];
		for (int i = 0; i < 5; ++i) count[(int)_cards[i]]++;

		// Order the cards, first by number of occurrences and then by their number
		System.Array.Sort(_cards, (first, second) =>
		{
			int diff = count[(int)first] - count[(int)second];
			if (diff != 0)
				return diff;

			// Treat aces as 13 to make sure they are at the end
			int firstVal = (int)first == 0 ? 13 : (int)first;
			int secondVal = (int)second == 0 ? 13 : (int)second;
			return firstVal - secondVal;
		});

		bool tierce = false;
		int pairs = 0;
		for (int i = 0; i < count.Length; ++i)
		{
			// Returns immediately on four of a kind; the scoring numbers then hold only those
			// four.
			if (count[i] > 3)
			{
				for (int j = 0; j < count[i]; ++j)
					_scoringCardNumbers.Add((CardDescriptor.Numbers)i);

				return PokerHandRank.FourOfAKind;
			}

			tierce |= count[i] == 3;

			// Both the three and any pair numbers are collected, so a full house scores all five
			// cards.
			if (count[i] == 3)
			{
				for (int j = 0; j < count[i]; ++j)
					_scoringCardNumbers.Add((CardDescriptor.Numbers)i);
			}

			if (count[i] == 2)
			{
				for (int j = 0; j < count[i]; ++j)
					_scoringCardNumbers.Add((CardDescriptor.Numbers)i);

				++pairs;
			}
		}

		if (tierce)
		{
			return pairs > 0 ? PokerHandRank.FullHouse : PokerHandRank.ThreeOfAKind;
		}

		if (isFlush)
		{
			return PokerHandRank.Flush;
		}

		if (pairs > 0)
			return pairs == 1 ? PokerHandRank.Pair : PokerHandRank.TwoPairs;

		_scoringCardNumbers.Add(_cards[4]);

		return PokerHandRank.HighCard;
	}

	bool FormatAndCheckStraight()
	{
		// Sorts by raw value, so an ace at 0 comes first. The ace-high check below relies on that.
		System.Array.Sort(_cards , (a , b ) => a - b);

		// Check regular straight
		bool isStraight = true;
		for (int i = 1; i < _cards.Length; ++i)
		{
			if ((int)_cards[i] != ((int)_cards[i - 1] + 1))
			{
				isStraight = false;
				break;
			}
		}

		if (isStraight)
			return true;

		// Check ace-high straight (from ten up to ace)
		if ((int)_cards[0] == 0 && _cards[1] == CardDescriptor.Numbers.Ten && _cards[2] == CardDescriptor.Numbers.Jack && _cards[3] == CardDescriptor.Numbers.Queen && _cards[4] == CardDescriptor.Numbers.King)
		{
			// Move the ace at the end
			_cards[0] = CardDescriptor.Numbers.King;
			_cards[4] = CardDescriptor.Numbers.Ace;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Compares 2 cards. Always considers ace the highest card.
	/// </summary>
	static ComparisonResult TieBreakUsingCards(CardDescriptor.Numbers thisCard, CardDescriptor.Numbers otherCard)
	{
		if (thisCard == otherCard)
			return ComparisonResult.Draw;

		if (thisCard == CardDescriptor.Numbers.Ace)
			return ComparisonResult.Win;

		if (otherCard == CardDescriptor.Numbers.Ace)
			return ComparisonResult.Loss;

		return (int)thisCard > (int)otherCard ? ComparisonResult.Win : ComparisonResult.Loss;
	}

	/// <summary>
	/// Ranks decide first. Equal ranks compare card by card from index 4 down, with the ace always
	/// highest, and the first difference wins.
	/// </summary>
	public ComparisonResult CompareTo( PokerHand otherHand )
	{
		if (_rank == otherHand._rank)
		{
			for( int i = 4 ; i > 0 ; --i )
			{
				ComparisonResult result = TieBreakUsingCards(_cards[i], otherHand._cards[i]);
				if (result != ComparisonResult.Draw)
					return result;
			}

			return TieBreakUsingCards(_cards[0], otherHand._cards[0]);
		}
		return _rank > otherHand._rank ? ComparisonResult.Win : ComparisonResult.Loss;
	}
}
