/*
 * A ranking page that lists answer texts, optionally in shuffled order, and reports the player's
 * picks to the game as original answer indices. The constructor reorders the texts in place and
 * keeps two index maps between displayed positions and original indices. Both maps stay null when
 * no shuffle is asked for, and every reader checks for that. Setup builds the content unit from
 * the reordered texts, and its RankSubmit labels drive the left special-button text in both redraw
 * and update.
 */
using System;
using System.Collections.Generic;
using MILATOR.Response.Core;
using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Wordvote.Logic;

namespace MILATOR.Wordvote.Interface
{
    public class RankOrderWordpadPage : QuizWordpadPage
    {
        private string[] answerTexts;
        /// <summary>
        /// Maps each displayed position to its original answer index; null unless the constructor
        /// shuffled.
        /// </summary>
        private int[] correctRankOrder;
        /// <summary>
        /// Maps each original answer index to its displayed position; null unless shuffled.
        /// </summary>
        private int[] reverseMappedCorrectRankOrder;

        ContentForRankOrderWordpadInterfaceUnit rankOrderContent;

        RankOrderWordpadInterfaceUnit rankOrderFrame;
        SpecialButtonsWordpadInterfaceUnit specialButtons;
       
        public RankOrderWordpadPage(int progressPosition, int progressTotal, string questionText, string[] answerTexts, bool sortRandomly)
            : base(progressPosition, progressTotal, questionText) 
        {
            // Only the reference is stored, so the swaps below reorder the caller's array too.
            this.answerTexts = answerTexts;
           
            if (sortRandomly)
            {
                Random random = new Random((int)DateTime.Now.Ticks);

                //Create initial one way mapping
                int[] oneWay = new int[answerTexts.Length];
                for (int cnt = 0; cnt < oneWay.Length; cnt++)
                {
                    oneWay[cnt] = cnt;
                }

                // Random pair swaps, twice as many as there are answers, mix oneWay into a
                // permutation of 0..n-1. A draw where both indices match changes nothing.
                int swapCount = 2 * answerTexts.Length;
                for (int swap = 0; swap < swapCount; swap++)
                {
                    int aIndex = random.Next(0, answerTexts.Length);
                    int bIndex = random.Next(0, answerTexts.Length);

                    int temp = oneWay[aIndex];
                    oneWay[aIndex] = oneWay[bIndex];
                    oneWay[bIndex] = temp;
                }

                //Apply oneWay changes to correct order
                this.correctRankOrder = new int[answerTexts.Length];
                for (int cnt = 0; cnt < correctRankOrder.Length; cnt++)
                {
                    correctRankOrder[cnt] = cnt;
                }

                // Consecutive pairs of oneWay are swapped in both correctRankOrder and
                // answerTexts. Because oneWay is a permutation, no index appears in two pairs, so
                // each position moves at most once, and with an odd count the last entry stays
                // put. For n = 4 and oneWay = [2,0,3,1], positions 2 and 0 swap, then 3 and 1,
                // giving correctRankOrder [2,3,0,1] and texts [C,D,A,B]. This keeps answerTexts[p]
                // equal to the original text at correctRankOrder[p].
                swapCount = oneWay.Length / 2;
                int oneWayIndex = 0;
                for (int swap = 0; swap < swapCount; swap++)
                {
                    int aIndex = oneWay[oneWayIndex++];
                    int bIndex = oneWay[oneWayIndex++];

                    int temp = correctRankOrder[aIndex];
                    correctRankOrder[aIndex] = correctRankOrder[bIndex];
                    correctRankOrder[bIndex] = temp;

                    //and actually do the swap
                    string tempText = this.answerTexts[aIndex];
                    this.answerTexts[aIndex] = this.answerTexts[bIndex];
                    this.answerTexts[bIndex] = tempText;
                }

                //Create reverse mapping
                this.reverseMappedCorrectRankOrder = new int[correctRankOrder.Length];
                for (int cnt = 0; cnt < correctRankOrder.Length; cnt++)
                {
                    // Because every swap was a disjoint pair, this inverse holds the same values
                    // as correctRankOrder, [2,3,0,1] in the example, but it is read in the other
                    // direction.
                    reverseMappedCorrectRankOrder[correctRankOrder[cnt]] = cnt;
                }
            }
        }
        
        public override void AddPageDependentUnits()
        {
            this.AddQuestionPanelContent();
            
            //find any page independent units needed
            specialButtons = (SpecialButtonsWordpadInterfaceUnit) FindPageIndependentUnit(typeof(SpecialButtonsWordpadInterfaceUnit));
            rankOrderFrame = (RankOrderWordpadInterfaceUnit)base.FindPageIndependentUnit(typeof(RankOrderWordpadInterfaceUnit));

            //add any page dependent units required
            base.AddDependentUnit(this.rankOrderContent = new ContentForRankOrderWordpadInterfaceUnit(this.answerTexts));
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key)
        {
            // Only Return is handled, as a request to move on. Other keys are ignored, and the
            // base handler is not called.
            if (key == KeyEnum.Return)
            {
                game.OnWordpadCommandNext(node.Player as WordpadPlayer);
            }
        }

        /// <summary>
        /// selectedIndex arrives as a displayed position. It is turned back into the original
        /// answer index before the game sees it; -1, no selection, is passed on as it is.
        /// </summary>
        public override void ProcessListChecks(IWordpadGame game, WordpadDeviceNode node, bool[] isChecked, int selectedIndex)
        {
            if (this.correctRankOrder != null && selectedIndex >= 0)
            {
                //if random, reorder the selected index
                selectedIndex = this.correctRankOrder[selectedIndex];
            }

            (game as IWordvoteGame).OnPlayerCommandSubmitChoices(node.Player as WordVotePlayer, isChecked, selectedIndex);
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            WordvoteGameNode gameNode = player.GameNode as WordvoteGameNode;
            
            if (!gameNode.HasSubmitted)
            {
                //if submitted only the right text is there..

                //left text changes dynamically - leave visible
                paintStream.AddChangeVisibility(specialButtons.RightButton, false, false);
                paintStream.AddChangeVisibility(specialButtons.RightText, false, false);
            }

            // The left label starts at RankSubmit[0], the same entry Update would pick for an
            // empty ranking.
            paintStream.AddChangeText(specialButtons.LeftText, rankOrderContent.RankSubmit[0]);
            paintStream.AddRedraw();
        }

        protected override void AddToUpdatePaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface, object hint)
        {
            //reset the left text
            //update the map to show additional highlights

            RankOrderItem item = player.CurrentZone.Data as RankOrderItem;
            List<int> rankedPositions = hint as List<int>;

            // An empty or wrongly typed hint throws, as does a zone without a RankOrderItem,
            // before any step is added to the stream.
            if (rankedPositions == null || rankedPositions.Count == 0)
            {
                //shouldn't happen...
                throw new ArgumentException("hint was not of expected type");
            }

            if (item == null)
            {
                //shouldn't happen...
                throw new InvalidOperationException();
            }

            paintStream.AddKeyUnlock();
            //reset the left text (if necessary)
            paintStream.AddChangeVisibility(specialButtons.LeftText, false, true);
            // The label is picked by how many positions are ranked, so a hint of [3,0] selects
            // RankSubmit[2]. It is hidden before the change and shown again after.
            paintStream.AddChangeText(specialButtons.LeftText, rankOrderContent.RankSubmit[rankedPositions.Count]);
            paintStream.AddChangeVisibility(specialButtons.LeftText, true, true);

            paintStream.BeginListMap();

            int subitemIndex = 0;
            foreach (ChoiceSubitem subitem in item.Subitems)
            {
                //index is position already chosen
                int checkIndex = reverseMappedCorrectRankOrder == null ? subitemIndex : reverseMappedCorrectRankOrder[subitemIndex];

                // Each subitem adds exactly one map entry: ranked ones clear and yellow, the rest
                // grey and blue.
                if (rankedPositions.Contains(checkIndex))
                {
                    //may as well just overwrite colours - no need to solely modify alpha
                    paintStream.AddListMap(1, ColourEnum.Clear, ColourEnum.Yellow);
                }
                else
                {
                    paintStream.AddListMap(1, ColourEnum.Grey, ColourEnum.Blue);
                }

                subitemIndex++;
            }

            paintStream.EndListMap();
        }

        protected override Type[] ListRequiredInterfaceUnits()
        {
            //special buttons - question panel - rank order
            //choicelist will be added later
            return new Type[] { typeof(SpecialButtonsWordpadInterfaceUnit), typeof(QuestionPanelWordpadInterfaceUnit), typeof(RankOrderWordpadInterfaceUnit) };
        }

        

    }
}
