using System;

namespace MILATOR.Wordvote.Logic
{
    /// <summary>
    /// Implements the core logic of the power off game.
    /// </summary>
    class PowerOffGame : WordvoteGame
    {
        public PowerOffGame()
        {
        }

        public override Interface.WordvoteWordpadInterface CreateWordpadInterface()
        {
            return new Interface.PowerOffWordpadInterface();
        }


        /// <summary>
        /// Gets the number of items in the quiz. Always zero as items not
        /// displayed.
        /// </summary>
        public override int MaximumCompletedItems
        {
            get
            {
                // Returning zero makes AddRecord skip the progress update, so players in this game
                // never get a progress value.
                return 0;
            }
        }

        /// <summary>
        /// Gets the type of game node this game controller should create
        /// for each device node it requests the wordvote register to
        /// create.
        /// </summary>
        public override System.Type GameNodeType
        {
            get
            {
                // Null is passed to CreateGameNodes and CreatePlayer as the node type. How those
                // calls handle null is decided by the register.
                return null;
            }
        }
    }
}
