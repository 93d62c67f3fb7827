/*
 * Holds the session's players and imported identities in two observable lists and saves both under
 * one register element. CreatePlayer numbers ChipId from the list size, and WritePlayers renumbers
 * players 1..n on save, which is the 1-based numbering FindPlayerFromFileIndex relies on. Bulk
 * player updates lock the Players list. Identity lookups score or match only identities not yet
 * taken, and the count properties decide DefaultNameEntryMode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;

namespace MILATOR.Wordvote.Logic.Registers
{
	public class Register
	{
		public string Title { get; set; }

		public Register()
		{
			Players = new ObservableList<WordVotePlayer>();
			Identities = new ObservableList<Identity>();
		}

		public void Clear()
		{
			Players.Clear();
			Identities.Clear();
		}

		#region Players

		public ObservableList<WordVotePlayer> Players { get; private set; }

		public void ReadPlayers(XmlTextReader xml)
		{
			// Reads up to 1000 elements; CreatePlayer appends each player, so file order becomes
			// list order. Non-player elements are passed over without throwing, unlike in Read.
			Players.Clear();
			for (int i = 0; i < 1000; ++i)
			{
				string element = xml.GoToElement(null, Xml.PlayersElement);
				if (element == null)
				{
					return;
				}
				else if (element == Xml.PlayerElement)
				{
					WordVotePlayer player = CreatePlayer();
					player.Read(xml);
				}
			}
		}

		public WordVotePlayer FindPlayerFromMacAddress(uint macAddress)
		{
			// Returns the first match or null; every player must have a WordpadDeviceNode here.
			return Players.Find(delegate(WordVotePlayer p) { return p.WordpadDeviceNode.MacAddress == macAddress; });
		}

		public WordVotePlayer FindPlayerFromFileIndex(int fileIndex)
		{
			// The file index is 1-based: 1 gives Players[0], and 0 or anything past Count gives
			// null.
			--fileIndex;
			if (fileIndex < 0 || fileIndex >= Players.Count)
			{
				return null;
			}
			else
			{
				return Players[fileIndex];
			}
		}

		public WordVotePlayer CreatePlayer(DeviceNode deviceNode = null, Zone startZone = null, Type gameNodeType = null)
		{
			WordVotePlayer player = new WordVotePlayer();
			if (deviceNode != null)
			{
				player.AttachDeviceNode(deviceNode);
			}
			player.CurrentZone = startZone;
			// The next 1-based slot, taken before the locked Add.
			player.ChipId = Players.Count + 1;
			if (gameNodeType != null)
			{
				// The type must derive from GameNode and have a parameterless constructor, or the
				// cast or CreateInstance throws.
				player.AttachGameNode((GameNode)Activator.CreateInstance(gameNodeType));
			}			
			lock (Players)
			{
				Players.Add(player);
			}

			return player;
		}

		public void CreateGameNodes(Type gameNodeType)
		{
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					if (gameNodeType != null)
					{
						player.AttachGameNode((GameNode)Activator.CreateInstance(gameNodeType));
					}
					else
					{
						// A null type strips the game node from every player.
						player.GameNode = null;
					}
				}
			}
		}

		#endregion

		public void Read(XmlTextReader xml)
		{
			// Accepts up to 100 children; an unknown element throws, and running out of iterations
			// without reaching the end throws the error below.
			for (int i = 0; i < 100; ++i)
			{
				string element = xml.GoToElement(null, Xml.RegisterElement);
				if (element == null)
				{
					return;
				}
				else if (element == Xml.PlayersElement)
				{
					ReadPlayers(xml);
				}
				else if (element == Xml.IdentitiesElement)
				{
					ReadIdentities(xml);
				}
				else
				{
					throw new XmlException("unexpected element <" + element + ">");
				}
			}
			throw new XmlException("expected element not found");
		}

		public void Write(XmlTextWriter xml)
		{
			xml.WriteStartElement(Xml.RegisterElement);
			WritePlayers(xml);
			WriteIdentities(xml);
			xml.WriteEndElement();
		}

		private void WritePlayers(XmlTextWriter xml)
		{
			xml.WriteStartElement(Xml.PlayersElement);
			// Renumbering on save keeps ChipId equal to the 1-based list position. This changes
			// the live players, not just the output.
			int chipId = 1;
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.ChipId = chipId++;
					player.Write(xml);
				}
			}
			xml.WriteEndElement();
		}

		#region Identities

		public ObservableList<Identity> Identities { get; set; }

		#endregion

		#region Count Properties

		public bool HasIdentities { get { return Identities.Count > 0; } }
		public bool HasIdentitiesWithName { get { return Identities.Find(delegate(Identity i) { return i.HasName(); } ) != null; } }
		public bool HasIdentitiesWithId { get { return Identities.Find(delegate(Identity i) { return i.HasId(); } ) != null; } }

		public bool AreIdentityIdsNumeric
		{
			get
			{
				int numeric;
				int textual = 0;
				int numbers = 0;
				string firstChar;
				foreach (Identity identity in Identities)
				{
					if (!String.IsNullOrWhiteSpace(identity.UniqueId))
					{
						// Only the first non-space character is tested. IDs "12", "A3" and "7"
						// give 2 numeric against 1 textual, so true; a tie, or no IDs at all,
						// gives false.
						firstChar = identity.UniqueId.Trim().Substring(0, 1);
						if (Int32.TryParse(firstChar, out numeric))
						{
							++numbers;
						}
						else
						{
							++textual;
						}
					}
				}
				return numbers > textual;
			}
		}

		public int IdentitiesWithName
		{
			get
			{
				int n = 0;
				foreach (Identity identity in Identities)
				{
					if (identity.HasName())
					{
						++n;
					}
				}
				return n;
			}
		}

		public int IdentitiesWithId
		{
			get
			{
				int n = 0;
				foreach (Identity identity in Identities)
				{
					if (identity.HasId())
					{
						++n;
					}
				}
				return n;
			}
		}

		#endregion

		#region Search

		private int CalculateSearchScore(string needle, string haystack)
		{
			// Scores 3 for an exact match, 2 for a strict prefix, 1 for containment elsewhere and
			// 0 otherwise, including a null haystack. For needle "ann": "ann" scores 3, "anna" 2,
			// "joanne" 1.
			if (haystack == null)
			{
				return 0;
			}
			else if (needle == haystack)
			{
				return 3;
			}
			else if (haystack.Length > needle.Length && haystack.Substring(0, needle.Length) == needle)
			{
				return 2;
			}
			else if (haystack.Contains(needle))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		public Identity[] SearchForIdentitiesByName(string searchText)
		{
			// Lowercases and splits on single spaces; empty pieces from repeated spaces are
			// skipped below. Each word is scored against both names and summed: "ann smith"
			// against Anna Smith gives 2 + 0 + 0 + 3 = 5.
			searchText = searchText.Trim();
			searchText = searchText.ToLower();
			string[] needles;
			needles = searchText.Split(' ');
			string forename;
			string surname;
			foreach (Identity identity in Identities)
			{
				identity.SearchScore = 0;
				// Taken identities keep score 0, which removes them from the results.
				if (identity.IsTaken)
				{
					continue;
				}
				forename = null;
				surname = null;
				if (!String.IsNullOrWhiteSpace(identity.Forename))
				{
					forename = identity.Forename.ToLower();
				}
				if (!String.IsNullOrWhiteSpace(identity.Surname))
				{
					surname = identity.Surname.ToLower();
				}
				identity.SearchScore = 0;
				foreach (string needleItem in needles)
				{
					if (!String.IsNullOrWhiteSpace(needleItem))
					{
						identity.SearchScore += CalculateSearchScore(needleItem, forename);
						identity.SearchScore += CalculateSearchScore(needleItem, surname);
					}
				}
			}
			Identity[] sortedResults = Identities.FindAll(delegate(Identity i) { return i.SearchScore != 0; }).ToArray();
			// Sorts highest score first; Array.Sort is not stable, so identities with equal scores
			// may come back in any order.
			Array.Sort(sortedResults, delegate(Identity user1, Identity user2) { return user2.SearchScore.CompareTo(user1.SearchScore); });
			return sortedResults;
		}

		public Identity[] SearchForIdentitiesById(string searchText)
		{
			// Matches trimmed, case-insensitive IDs exactly and returns only the first match. A
			// blank search or no match gives null, not an empty array.
			string needle = searchText.Trim().ToLower();
			if (String.IsNullOrWhiteSpace(needle))
			{
				return null;
			}
			string haystack;
			foreach (Identity identity in Identities)
			{
				if (identity.IsTaken || !identity.HasId())
				{
					continue;
				}
				haystack = identity.UniqueId.Trim().ToLower();
				if (haystack == needle)
				{
					return new Identity[] { identity };
				}
			}
			return null;
		}

		#endregion

		public string GetAllIdentityText()
		{
			StringBuilder text = new StringBuilder();
			foreach (Identity identity in Identities)
			{
				if (identity.Forename != null)
				{
					// Names are run together with no separator, so this text suits character
					// checks only.
					text.Append(identity.Forename);
				}
				if (identity.Surname != null)
				{
					text.Append(identity.Surname);
				}
			}
			return text.ToString();
		}

		public void ReadIdentities(XmlTextReader xml)
		{
			Identities.Clear();
			for (int i = 0; i < 1000; ++i)
			{
				string element = xml.GoToElement(null, Xml.IdentitiesElement);
				if (element == null)
				{
					return;
				}
				else if (element == Xml.IdentityElement)
				{
					Identity identity = new Identity();
					// The identity is added before it is read, so it stays in the list even if
					// Read throws.
					Identities.Add(identity);
					identity.Read(xml);
				}
			}
		}

		private void WriteIdentities(XmlTextWriter xml)
		{
			xml.WriteStartElement(Xml.IdentitiesElement);
			foreach (Identity identity in Identities)
			{
				identity.Write(xml);
			}
			xml.WriteEndElement();
		}

		#region Actions

		public void ClearProgress()
		{
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.Progress = 0;
					player.Marks = 0;
				}
			}
		}

		public void SetPlayersJoined(bool joined)
		{
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.IsJoined = joined;
				}
			}
		}

		#endregion

		public void SetPlayersZone(Zone zone)
		{
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.CurrentZone = zone;
				}
			}
		}

		public void SetPlayersResume()
		{
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.Resume();
				}
			}
		}

		public void SetPlayersPaused(Zone pausedZone)
		{
			// A null zone leaves every player untouched.
			if (pausedZone == null)
			{
				return;
			}
			lock (Players)
			{
				foreach (WordVotePlayer player in Players)
				{
					player.Pause(pausedZone);
				}
			}
		}

		#region Name Entry

		public NameEntryEnum DefaultNameEntryMode
		{
			get
			{
				// ID entry wins over name entry whenever any identity has an ID; an empty list, or
				// identities with neither, gives Anonymous.
				if (Identities.Count > 0)
				{
					if (HasIdentitiesWithId)
					{
						return NameEntryEnum.PickById;
					}
					else if (HasIdentitiesWithName)
					{
						return NameEntryEnum.PickByName;
					}
				}
				return NameEntryEnum.Anonymous;
			}
		}

		#endregion

		public void EnsureContinuousExportOrder()
		{
			lock (Players)
			{
				// Reads the identity count of WordvoteApp.TheRegister, not this instance's own
				// list.
				if (WordvoteApp.TheRegister.Identities.Count > 0)
				{
					int exportOrder = 0;
					foreach (WordVotePlayer player in Players)
					{
						// -1 marks an unassigned order. The new orders start after the highest
						// existing one: players with 0, 3, -1 and -1 end with 0, 3, 4 and 5.
						if (player.ExportOrder != -1)
						{
							if (player.ExportOrder >= exportOrder)
							{
								exportOrder = player.ExportOrder + 1;
							}
						}
					}
					foreach (WordVotePlayer player in Players)
					{
						if (player.ExportOrder == -1)
						{
							player.ExportOrder = exportOrder++;
						}
					}
				}
				else
				{
					// Without identities, every player is renumbered 0..n-1 in list order.
					int exportOrder = 0;
					foreach (WordVotePlayer player in Players)
					{
						player.ExportOrder = exportOrder++;
					}
				}
			}
		}
	}
}
