/*
 * Builds the on-screen content for a multiple-choice question as a scrollable list whose entries
 * are the answer texts, each prefixed with a box and optionally a letter. Each answer is wrapped
 * to the list's content width first, and the number of rows it wraps to drives everything after:
 * how many broadcasts are created, how many rows the list shows, which row broadcast each answer
 * fills, and the row map that groups rows by answer. The per-answer row counts are also handed
 * back to the caller through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class ContentForMultipleChoiceWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        private static readonly KeyEnum[] keyMap = new KeyEnum[] { KeyEnum.CharModeDelete, KeyEnum.DigitNine, KeyEnum.DigitZero, KeyEnum.DigitPoint };

        /// <summary>
        /// On return, rowsPerAnswer holds, in answer order, how many wrapped rows each answer takes
        /// up.
        /// </summary>
        public ContentForMultipleChoiceWordpadInterfaceUnit(string[] answerTexts, bool isAbcLabelled, int choicesAllowed, out int[] rowsPerAnswer)
        {
            if (answerTexts == null || answerTexts.Length == 0)
                throw new ArgumentException("answers cannot be null or empty");
            // choicesAllowed may equal the number of answers but must not exceed it.
            if (choicesAllowed > answerTexts.Length)
                throw new ArgumentException("invalid choices allowed");

            rowsPerAnswer = new int[answerTexts.Length];

            WordpadString[] answerContent = new WordpadString[answerTexts.Length];

            const int contentWidth = ListWidth - 15;
            int totalRows = 0;
            int index = 1;

            foreach (string answerText in answerTexts)
            {
                string text = "□ ";
                if (isAbcLabelled)
                {
                    // Shift turns the 1-based position into a letter: the third answer gives
                    // Shift('A', 2), so the text becomes "□ C : " followed by the answer.
                    text += Shift('A', index - 1) + " : ";
                }
                text += answerText;

                // DataStreamCount is read as the number of rows the wrapped string takes up at
                // this width and font size.
                answerContent[index - 1] = new WordpadString(text, ColourEnum.DarkGrey3, FontSizeEnum.Size4, contentWidth, 4, false);
                int dataStreamCount = answerContent[index - 1].DataStreamCount;
                rowsPerAnswer[index - 1] = dataStreamCount;
                totalRows += dataStreamCount;
                index++;
            }

            // Example: three labelled answers wrapping to 1, 2 and 1 rows give totalRows 4 and 1 +
            // 3 + 4 = 8 broadcasts; unlabelled, the same answers give 5.
            int broadcastCount = isAbcLabelled ? 1 + answerTexts.Length + totalRows : 1 + totalRows;
            CreateBroadcasts(broadcastCount);

            // Visible rows are capped at ListLength: 12 total rows with a ListLength of 8 shows 8.
            int lastRow = Math.Min(ListLength, totalRows);
            index = 1;

            Broadcast.AddCreateList(List = Sprite(), 4, 56, contentWidth, lastRow, totalRows, Broadcasts[index], ListEnum.Wrap, KeyEnum.RangeNormalUp, false, choicesAllowed, ListWidth - 6, 62, ListWidth - 3, 104, ColourEnum.DarkGrey, true);
            Broadcast.AddListSelect(0);

            // The array is sized to ListLength, but only the first lastRow entries get a sprite,
            // so the rest stay null.
            Items = new ResourceReference[ListLength];
            for (int i = 0; i < lastRow; i++)
            {
                Items[i] = Sprite("item" + i);
            }

            Broadcast.DebugName = "multipleChoiceContent";

            // Row broadcasts are numbered from 1, running on across answers, so rows 1, 2, 1 fill
            // broadcasts 1, then 2 and 3, then 4; index was reset to 1 above for this pass.
            int rowBroadcastIndex = 1;
            foreach (string answerText in answerTexts)
            {
                int rowCount = answerContent[index - 1].DataStreamCount;
                for (int r = 0; r < rowCount; r++)
                {
                    // Each of an answer's row broadcasts is given that answer's whole string.
                    Broadcasts[rowBroadcastIndex].AddListItem(answerContent[index - 1], false);
                    Broadcasts[rowBroadcastIndex].DebugName = "choiceContent" + index + "-" + r;
                    rowBroadcastIndex++;
                }
                index++;
            }

            // The map lists each answer's row count in answer order, so it must match the row
            // broadcasts filled above.
            Broadcast.BeginListMap();
            foreach (int rows in rowsPerAnswer)
            {
                Broadcast.AddListMap(rows, ColourEnum.DarkGrey3, ColourEnum.Grey);
            }
            Broadcast.EndListMap();

            AddMainEntryCall(Broadcast);
        }

        public ResourceReference[] Items { get; private set; }
        public ResourceReference List { get; private set; }
        public ResourceReference Scroll { get; private set; }

        // Not for general use!

        private string Shift(char letter, int offset)
        {
            // Plain character-code arithmetic: 'A' plus 2 gives 'C'.
            return ((char)(offset + letter)).ToString();
        }
    }
}
