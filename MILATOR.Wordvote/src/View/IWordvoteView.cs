/*
 * Internal callbacks a view receives as a game starts and ends, and as it reports started and
 * completed item counts.
 */
using System;

namespace MILATOR.Wordvote.View
{ 
    internal interface IWordvoteView
    {
        void OnGameEventStart();
        void OnGameEventEnd();
        void OnGameEventProgress(Int32 startedItems, Int32 completedItems);
    }
}
