/*
 * Defines the wire format for match messages. serialize writes the subclass's MessageType as an
 * int, then lets the subclass Write its payload. deserialize peeks at that leading int to pick the
 * subclass reader. Each subclass reader reopens the whole buffer, rereads the type tag, only logs
 * a mismatch, then reads a single int payload.
 */
using System.IO;

public abstract class GameMessage
{
	public abstract MessageType Type { get; }

	public byte[] serialize()
	{
		using (MemoryStream stream = new MemoryStream(800))
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				// The tag must come first because deserialize reads the leading four bytes to
				// choose a reader; BinaryWriter is little-endian, so PlayData with cardId 7
				// becomes 01 00 00 00 07 00 00 00.
				writer.Write((int) Type);
				Write(writer);

				stream.Seek(0, SeekOrigin.Begin);
				// ToArray copies all written bytes whatever the position, so the result is tag
				// plus payload, not the 800-byte initial capacity.
				return stream.ToArray();
			}
		}
	}

	public static GameMessage deserialize(byte[] bytes)
	{
		BinaryReader reader = new BinaryReader(new MemoryStream(bytes));
		// Fewer than four bytes makes ReadInt32 throw EndOfStreamException before any type is
		// chosen.
		int messageType = reader.ReadInt32();
		reader.Close();

		MessageType type = (MessageType)messageType;
		switch (type)
		{
			case MessageType.Play:
				// Every subclass reader gets the full buffer with the tag included, not just the
				// remainder.
				return PlayData.deserialize(bytes);

			case MessageType.ReadyUp:
				return ReadyUpData.deserialize(bytes);

			case MessageType.FoundOpponent:
				return FoundOpponentData.deserialize(bytes);

			case MessageType.RematchMessage:
				return RematchMessage.deserialize(bytes);

			default:
				// An int outside the enum casts without error, so the text shows the raw number
				// twice; 9 gives "9" 9.
				throw new System.Exception("Unknown message type \"" + type + "\" " + messageType);
		}
	}

	protected abstract void Write(BinaryWriter writer);

	/// <summary>
	/// Members travel as their ordinal ints, ReadyUp 0 through RematchMessage 3, so reordering or
	/// inserting members changes the format both peers must share.
	/// </summary>
	public enum MessageType
	{
		ReadyUp,
		Play,
		FoundOpponent,
		RematchMessage,
	}

	public class RematchMessage : GameMessage
	{
		public Signal signal;

		public enum Signal
		{
			Request,
			Accept,
			Decline,
			Cancel,
		}

		public override MessageType Type
		{
			get { return MessageType.RematchMessage; }
		}

		protected override void Write(BinaryWriter writer)
		{
			writer.Write((int)signal);
		}

		public static GameMessage deserialize(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			// A mismatched tag is only logged; the next int is still read as the payload.
			if (reader.ReadInt32() != (int)MessageType.RematchMessage)
				UnityEngine.Debug.Log("Wrong deserialization type");

			// The signal is cast from the int with no range check.
			Signal signal = (Signal)reader.ReadInt32();

			return new RematchMessage()
			{
				signal = signal,
			};
		}
	}

	public class FoundOpponentData : GameMessage
	{
		public string opponentName;
		public int numWins;

		public override MessageType Type
		{
			get { return MessageType.FoundOpponent; }
		}

		protected override void Write(BinaryWriter writer)
		{
			// The payload is the single numWins int, the only field deserialize restores.
			writer.Write(numWins);
		}

		public static GameMessage deserialize( byte[] data )
		{
			BinaryReader reader = new BinaryReader( new MemoryStream( data ) );
			if (reader.ReadInt32() != (int)MessageType.FoundOpponent)
				UnityEngine.Debug.Log("Wrong deserialization type");

			int wins = reader.ReadInt32();

			return new FoundOpponentData()
			{
				numWins = wins,
			};
		}
	}

	public class PlayData : GameMessage
	{
		public int cardId;

		public override MessageType Type
		{
			get { return MessageType.Play; }
		}

		protected override void Write(BinaryWriter writer)
		{
			writer.Write(cardId);
		}

		public static GameMessage deserialize(byte[] data)
		{
			UnityEngine.Debug.Log("Deserializing received PlayData");

			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			if (reader.ReadInt32() != (int) MessageType.Play)
				UnityEngine.Debug.Log("Wrong deserialization type");

			int playedCard = reader.ReadInt32();

			return new PlayData()
			{
				cardId = playedCard,
			};
		}
	}

	public class ReadyUpData : GameMessage
	{
		public static int ShuffleSeed { get; private set; }
		public int Seed { get; set; }
		public static System.Action<GameMessage> MyCallbacks = _ => { };

		public override MessageType Type
		{
			get { return MessageType.ReadyUp;  }
		}

		protected override void Write(BinaryWriter writer)
		{
			writer.Write(Seed);
		}

		public static GameMessage deserialize(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			if (reader.ReadInt32() != (int)MessageType.ReadyUp)
				UnityEngine.Debug.Log("Wrong deserialization type");

			int seed = reader.ReadInt32();

			return new ReadyUpData()
			{
				Seed = seed,
			};
		}
	}
}
