using System;
using MILATOR.Wordwall.Localization;

namespace MILATOR.Response.Core
{
	public static class PlayerHelper
	{
		/// <summary>
		/// Name shown for the teacher's handset
		/// This value is culture specific
		/// </summary>
		public static string TeacherName { get; set; }
        
		/// <summary>
		/// Name shown for an anonymous player, "{0}" is replaced by the chip id
		/// This value is culture specific
		/// </summary>
		public static string AnonymousName { get; set; }

		/// <summary>
		/// Runs before the first use of either name, so a value assigned afterwards replaces the
		/// resource text.
		/// </summary>
		static PlayerHelper()
		{
            AnonymousName = Resources.ClassAnonymous;
            TeacherName = Resources.ClassTeacher;
		}

		/// <summary>
		/// Returns true if a player has no surname or forename
		/// </summary>
		public static bool IsAnonymous(Player player)
		{
			// Whitespace-only names count as missing. The player must not be null.
			return String.IsNullOrWhiteSpace(player.Surname) && String.IsNullOrWhiteSpace(player.Forename);
		}

		/// <summary>
		/// Combines a forename and surname into 1 string, placing a space inbetween
		/// </summary>
		/// <param name="forename">the forename of a player</param>
		/// <param name="surname">the surname of a player</param>
		/// <returns>a full name containing concatenated forename and surame</returns>
		public static String GetFullName(String forename, String surname)
		{
			// Returns an empty string when both names are blank; the Player overload returns a
			// label instead.
			if (String.IsNullOrWhiteSpace(surname) && String.IsNullOrWhiteSpace(forename))
				return String.Empty;	
				
			else if (String.IsNullOrWhiteSpace(surname))
				return forename;
			
			else if (String.IsNullOrWhiteSpace(forename))
				return surname;
			
			else
				return forename + " " + surname;
		}

		/// <summary>
		/// Returns either the full name of a player, or an Anonymous Name based
		/// on the ChipId of the player, provided the player is Anonymous
		/// </summary>
		public static String GetFullName(Player player)
		{
			// Null player gives null rather than an exception.
			if (player == null) return null;
			if (IsAnonymous(player))
			{
				// ChipId 0 marks the teacher's handset, but only when no name is set. A named
				// player with chip 0 shows the name.
				if (player.ChipId == 0) return TeacherName;
				// AnonymousName may be set to null, which yields null here.
				if (AnonymousName == null) return null;
				// For example, "Handset {0}" with ChipId 12 gives "Handset 12".
				return AnonymousName.Replace("{0}", player.ChipId.ToString());
			}

			// A whitespace-only part is dropped, so "Ann" and " " give "Ann" with no trailing
			// space.
			if (String.IsNullOrWhiteSpace(player.Surname))
				return player.Forename;

			if (String.IsNullOrWhiteSpace(player.Forename))
				return player.Surname;
		   
			return player.Forename + " " + player.Surname;
		}

		/// <summary>
		/// Returns if player has Surname or not
		/// </summary>
		/// <param name="player">the player</param>
		public static Boolean HasSurname(Player player)
		{
			if (player == null)
				return false;
			return (!(String.IsNullOrWhiteSpace(player.Surname)));
		}

		/// <summary>
		/// Returns if player has Forename or not
		/// </summary>
		/// <param name="player">the player</param>
		public static Boolean HasForename(Player player)
		{
			if (player == null)
				return false;
			return (!(String.IsNullOrWhiteSpace(player.Forename)));
		}

		/// <summary>
		///  Returns if player has Forename and Surname
		/// </summary>
		/// <param name="player">the player</param>
		public static Boolean HasForenameAndSurname(Player player)
		{
			if (player == null)
				return false;
			return (!(String.IsNullOrWhiteSpace(player.Forename)) && 
					!(String.IsNullOrWhiteSpace(player.Surname)));
		}

		/// <summary>
		/// Returns if player has Forename or Surname
		/// </summary>
		/// <param name="player">the player</param>
		public static Boolean HasForenameOrSurname(Player player)
		{
			if (player == null)
				return false;
			return !String.IsNullOrWhiteSpace(player.Forename) || 
				   !String.IsNullOrWhiteSpace(player.Surname);
		}
	}
}
