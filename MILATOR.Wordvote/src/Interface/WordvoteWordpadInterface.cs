/*
 * Sets up the wordpad remotes for Wordvote. It registers the units the remotes can show, and it
 * passes each player command from a device node on to the current game, with the node's player
 * cast to WordVotePlayer. The Invoke methods read WordvoteGame without a null check, so the game
 * must be assigned before any command arrives. A subclass registers no units. On Initialize it
 * tries up to three times to switch every remote off, and if all three tries fail it disposes the
 * device and throws a timeout.
 */
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    /// <summary>
    /// The main wordpad interface to Wordvote.
    /// Wordvote uses only two of the big buttons, Left, and Right.
    /// </summary>
    internal class WordvoteWordpadInterface : WordpadInterface
    {
        #region measures interface units

        // create the Wordvote specific units
        protected override void CreatePageIndependentInterfaceUnits()
        {
            //create the units
            SpecialButtonsWordpadInterfaceUnit specialButtons = new SpecialButtonsWordpadInterfaceUnit(Resources.WordpadSubmit, Resources.WordpadNext);
            // The special-buttons unit is kept in a local because the last unit registered below
            // must wrap this same instance.
            AddPageIndependentUnit(specialButtons);
            AddPageIndependentUnit(new QuestionPanelWordpadInterfaceUnit());
            AddPageIndependentUnit(new TextEntryWordpadInterfaceUnit());
            AddPageIndependentUnit(new NumberEntryWordpadInterfaceUnit());
            AddPageIndependentUnit(new ScaleWordpadInterfaceUnit());
            AddPageIndependentUnit(new ReadMeWordpadInterfaceUnit());
            AddPageIndependentUnit(new MultipleChoiceWordpadInterfaceUnit());
            AddPageIndependentUnit(new RankOrderWordpadInterfaceUnit());
            AddPageIndependentUnit(new AcceptedAnswerWordpadInterfaceUnit());
            AddPageIndependentUnit(new SectionCompleteWordpadInterfaceUnit());
            AddPageIndependentUnit(new PleaseWaitWordpadInterfaceUnit());
            AddPageIndependentUnit(new WaitingSquaresWordpadInterfaceUnit());
            // Shares the specialButtons instance created above, so the restart content is tied to
            // the Right special button of that unit.
            AddPageIndependentUnit(new ContentForSpecialButtonsWordpadInterfaceUnit(specialButtons, Resources.WordpadRestart, SpecialEnum.Right, true));
        }

        public IWordvoteGame WordvoteGame
        {
            // Only subclasses can read the game through this typed getter.
            protected get { return wordvoteGame; }
            // A single assignment stores the game both in the base Game property and in the typed
            // field, so the two always refer to the same object.
            set { Game = wordvoteGame = value; }
        }
        private IWordvoteGame wordvoteGame;
        #endregion

        #region PlayerCommand
        //---------------------------------------------------------------
        // Player command
        //---------------------------------------------------------------

        public void InvokePlayerCommandSubmitText(WordpadDeviceNode node, string textContent, int fieldIndex)
        {
            // The `as` cast gives null when node.Player is not a WordVotePlayer, and that null is
            // passed on to the game unchanged.
            WordvoteGame.OnPlayerCommandSubmitText(node.Player as WordVotePlayer, textContent, fieldIndex);
        }

        public void InvokePlayerCommandSubmitChoices(WordpadDeviceNode node, bool[] isChecked, int selectedIndex)
        {
            WordvoteGame.OnPlayerCommandSubmitChoices(node.Player as WordVotePlayer, isChecked, selectedIndex);
        }

        public void InvokePlayerCommandSubmitScale(WordpadDeviceNode node, int scaleValue)
        {
            WordvoteGame.OnPlayerCommandSubmitScale(node.Player as WordVotePlayer, scaleValue);
        }

        public void InvokePlayerCommandSelect(WordpadDeviceNode node, SelectEnum selectionChange)
        {
            // Unlike the three methods above, this one reads node.WordpadPlayer rather than
            // node.Player.
            WordvoteGame.OnPlayerCommandSelect(node.WordpadPlayer as WordVotePlayer, selectionChange);
        }

        #endregion
    }

    /// <summary>
    /// Wordvote interface that supports only powering off the remotes.
    /// Used when Wordvote is not active.
    /// </summary>
    class PowerOffWordpadInterface : WordvoteWordpadInterface
    {
        /// <summary>
        /// Don't create any units.
        /// </summary>
        protected override void CreatePageIndependentInterfaceUnits() { }

        /// <summary>
        /// Power all of the remotes down. Loop until we're done or have exhausted our patience
        /// </summary>
        public override void Initialize(WordpadDevice device)
        {
            // Each attempt sends a sector packet for both sectors, waits 100 ms, then sends the
            // Off mode packet. It returns on the first success, so three failures cost at least
            // 300 ms.
            for (int retries = 0; retries < 3; ++retries)
            {
                SendSectorPacket(SectorEnum.Both);
                System.Threading.Thread.Sleep(100);
                if (SendModePacket(ModeEnum.Off))
                {
                    return;
                }
            }
            // The device is disposed before the exception is thrown, so the caller gets back a
            // device that can no longer be used.
            device.Dispose();
            throw new WordpadTimeOutException();
        }
    }
}
