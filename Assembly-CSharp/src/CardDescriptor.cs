/*
 * Defines the 52 immutable card values and loads each card's sprite once, in a static constructor.
 * The lookups and deck factories all draw from that single ordered table. Card ids are suit index
 * times 13 plus rank index. Equality depends only on suit and rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDescriptor{
	public enum Suits{Heart, Spade, Club, Diamond}
	public enum Numbers{Ace, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King}

	public readonly int Id;
	public readonly Suits Suit;
	public readonly Numbers Number;
	public readonly Sprite Sprite;

	private static readonly CardDescriptor[] CardsOrdered;

	private CardDescriptor( int id, Suits suit, Numbers number, Sprite sprite ){
		Id = id;
		Suit = suit;
		Number = number;
		Sprite = sprite;
	}

	static CardDescriptor() {
		CardsOrdered = new CardDescriptor[52];

		// Ranks two to ten are mapped to asset digits: token index i maps to i+2, so "seven"
		// becomes "7". Ace, Jack, Queen and King keep their lowercase names.
		const string faceNumAssets = "two,three,four,five,six,seven,eight,nine,ten";
		var faces = new Dictionary<string, int>();
		var tokens = faceNumAssets.Split( ',' );
		for ( int i = 0; i < tokens.Length; i++ ) {
			faces.Add( tokens[i].Trim(), i+2 );
		}

		for ( int s = 0; s < 4; s++ ) {
            string suit = ( (Suits)s ).ToString().ToLower();
			for ( int n = 0; n < 13; n++ ) {
                string number = ( (Numbers)n ).ToString().ToLower();
				if ( faces.ContainsKey( number ) )
					number = faces[ number ].ToString();
				// For example, the Seven of Hearts loads "Textures/Cards/7_of_hearts", and the
				// Queen of Spades loads "queen_of_spades".
				var spr = Resources.Load<Sprite>( "Textures/Cards/" + number + "_of_" + suit + "s" );

				// A missing sprite is only logged, and the card is still created with a null
				// Sprite.
				if ( spr == null )
					Debug.LogError( "Failed to find texture for card " + number + "_of_" + suit + "s" );

				// For example, Spade is 1 and Queen is 11, giving id 24.
				int id = s * 13 + n;
                CardsOrdered[id] = new CardDescriptor( id, (Suits)s, (Numbers)n, spr );
			}
		}

	}

	public static CardDescriptor[] CreateOrderedDeck() {
		// The copy is a new array holding the same card instances, so shuffling it leaves
		// CardsOrdered untouched.
		return (CardDescriptor[])CardsOrdered.Clone();
	}

	public static CardDescriptor[] CreateShuffledDeck( int seed ) {
		var list = CreateOrderedDeck();
		list.Shuffle( seed );
		return list;
	}

	public static CardDescriptor GetCardById( int cardId ) {
		// No range check is done, so ids outside 0 to 51 throw IndexOutOfRangeException.
		return CardsOrdered[cardId];
	}

	public static CardDescriptor GetCard( Numbers number, Suits suit ) {
		int suitIndex = (int)suit;
		int numIndex = (int)number;
		return GetCardById( suitIndex * 13 + numIndex );
	}

	public override bool Equals( object obj ) {
		if ( ReferenceEquals( null, obj ) || GetType() != obj.GetType() ) return false;
		var desc = obj as CardDescriptor;
		return desc.Suit == this.Suit && desc.Number == this.Number;
	}

	public override int GetHashCode() {
		// Id follows from suit and rank, so the hash agrees with Equals.
		return Id;
	}

	public override string ToString() {
		// For example, the Queen of Spades gives "24-12S".
		return this.Id + "-" + ( (int)this.Number + 1 ) + this.Suit.ToString().Substring( 0, 1 );
	}

	public static bool operator ==( CardDescriptor a, CardDescriptor b ) {
		if ( ReferenceEquals( a, b ) ) return true;
		// The casts to object avoid calling this operator again when checking for null.
		if ( ( a as object ) == null || ( b as object ) == null ) return false;
		return a.Suit == b.Suit && a.Number == b.Number;
	}

	public static bool operator !=( CardDescriptor a, CardDescriptor b ) {
		return !( a == b );
	}
}
