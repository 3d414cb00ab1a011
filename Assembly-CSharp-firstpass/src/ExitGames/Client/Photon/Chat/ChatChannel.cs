/*
 * Keeps a chat channel's history in two parallel lists, where the same index pairs a sender with
 * that sender's message.
 */
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
	public class ChatChannel
	{
		public readonly string Name;

		public readonly List<string> Senders = new List<string>();

		public readonly List<object> Messages = new List<object>();

		public bool IsPrivate { get; protected internal set; }

		public int MessageCount
		{
			get
			{
				return Messages.Count;
			}
		}

		public ChatChannel(string name)
		{
			Name = name;
		}

		public void Add(string sender, object message)
		{
			Senders.Add(sender);
			Messages.Add(message);
		}

		/// <summary>
		/// The pairing holds only if both arrays have the same length.
		/// </summary>
		public void Add(string[] senders, object[] messages)
		{
			Senders.AddRange(senders);
			Messages.AddRange(messages);
		}

		public void ClearMessages()
		{
			Senders.Clear();
			Messages.Clear();
		}
	}
}
