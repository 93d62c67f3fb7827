/*
 * Extends IWordpadGame with four player-command callbacks, each receiving the submitting
 * WordVotePlayer. OnPlayerCommandSelect takes a SelectEnum, and NavigateEnum is declared
 * alongside.
 */
using System;
using MILATOR.Response.Wordpad.Game;

namespace MILATOR.Wordvote.Logic
{
    public enum SelectEnum
    {
        Previous,
        Next,
        Start,
        End,
        Select
    }
    
    public enum NavigateEnum
    {
        Up,
        Down,
        Left,
        Right
    }

    public interface IWordvoteGame : IWordpadGame
    {
        void OnPlayerCommandSubmitText(WordVotePlayer player, String textContent, Int32 fieldIndex);
        void OnPlayerCommandSubmitChoices(WordVotePlayer player, Boolean[] choices, Int32 selected);
        void OnPlayerCommandSubmitScale(WordVotePlayer player, Int32 scaleValue);
        void OnPlayerCommandSelect(WordVotePlayer player, SelectEnum selectionChange);
    }

}
