using System.Collections.Generic;
using MILATOR.Response.Core;
using MILATOR.Wordvote.Logic.Registers;

namespace MILATOR.Wordvote.Logic
{
	/// <summary>
	/// Extends GameNode to provide variables for holding information specific to 
	/// a Wordvote client.
	/// </summary>
	public class WordvoteGameNode : GameNode
	{
		public bool HasSubmitted { get; set; }					// Set to true when this node has submitted a final answer on the current question.
		public bool NameEntered { get; set; }					// Set to true when we have entered our name
		public int IdentityIndex { get; set; }					// Used for assuming an identity from the server identity list
		public Identity[] IdentityChoices { get; set; }			// Defined after game initialisation is complete

		/// <summary>
		/// Obtains a lock on the identity and read and/or capture it.
		/// </summary>
		/// <returns>True if the identity has been assumed by this player, false if it is already in use.</returns>
		public bool AssumeIdentity()
		{
			// A missing list or an out-of-range index gives false, the same answer as an identity
			// that is already in use.
			if(IdentityChoices==null || IdentityIndex<0 || IdentityIndex>=IdentityChoices.Length)
				return false;

			Identity identity = IdentityChoices[IdentityIndex];
            
			// The check of IsTaken and the claim must stay inside one lock on the shared identity,
			// so two nodes cannot both take it.
			lock(identity)
			{
				if(identity.IsTaken)
				{
					// This is a reference comparison. Picking the identity this player already
					// holds again gives true without copying the fields a second time.
					if(identity.TakenBy==Player)
						return true;
					
					return false;
				}

				// The player's name, id and order are copied from the identity before it is marked
				// taken.
				Player.Forename = identity.Forename;
				Player.Surname = identity.Surname;
				Player.UniqueId = identity.UniqueId;
				Player.ExportOrder = identity.ImportOrder;
				
				identity.IsTaken = true;
				identity.TakenBy = (WordVotePlayer)Player;
			}

			return true;
		}

        /// <summary>
        /// The player's preferred order for items given out to that player
        /// when ranking.
        /// </summary>
        public List<int> RankedSubitems { get; set; }
	}
}
