/*
 * Builds the one broadcast that draws a numeric scale for a given range and binds it to the
 * cursors and arrow of an existing scale chrome unit. The number of divisions selects a fixed tick
 * spacing, start x and tabs-per-gap from a table. From these it draws a horizontal line with a
 * tick per value, a tab-separated row of labels counting from minimum toward maximum, and a
 * one-row grid the arrow moves along. Ranges outside 1 to 10 divisions are rejected.
 */
using System;

using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Response.Wordpad.Interface.Units;


namespace MILATOR.Wordvote.Interface
{
    public class ContentForScaleWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public ContentForScaleWordpadInterfaceUnit(ScaleWordpadInterfaceUnit scaleUnit, int scaleMinimum, 
            int scaleMaximum)
        {
            int tickSpacing, posX, tabsPerGap, endX;
            // The range may run either way, and direction only affects label order; for example,
            // minimum 5 and maximum 1 give 4 divisions and the labels 5 4 3 2 1.
            int divisions = Math.Abs(scaleMaximum - scaleMinimum);
            int numberCount = divisions + 1;
            int scaleDirection = scaleMaximum > scaleMinimum ? 1 : -1;

            this.CreateBroadcasts(1);

            // Each case fixes the tick spacing, the first tick x and the number of tabs between
            // adjacent labels; for 4 divisions, spacing 20 and start 40 (38 after the shift below)
            // give a line ending at 38 + 20 × 4 = 118.
            switch (divisions)
            {
                case 1:
                    tickSpacing = 32;
                    posX = 64;
                    tabsPerGap = 1;
                    break;
                case 2:
                    tickSpacing = 32;
                    posX = 48;
                    tabsPerGap = 1;
                    break;
                case 3:
                    tickSpacing = 32;
                    posX = 32;
                    tabsPerGap = 2;
                    break;
                case 4:
                    tickSpacing = 20;
                    posX = 40;
                    tabsPerGap = 1;
                    break;
                case 5:
                    tickSpacing = 20;
                    posX = 30;
                    tabsPerGap = 2;
                    break;
                case 6:
                    tickSpacing = 20;
                    posX = 20;
                    tabsPerGap = 2;
                    break;
                case 7:
                    tickSpacing = 16;
                    posX = 24;
                    tabsPerGap = 2;
                    break;
                case 8:
                    tickSpacing = 16;
                    posX = 16;
                    tabsPerGap = 2;
                    break;
                case 9:
                    tickSpacing = 10;
                    posX = 35;
                    tabsPerGap = 1;
                    break;
                case 10:
                    tickSpacing = 10;
                    posX = 30;
                    tabsPerGap = 1;
                    break;
                default:
                    // Zero divisions (minimum equal to maximum) or more than 10 land here.
                    throw new ArgumentException();
            }

            posX -= 2;
            endX = posX + tickSpacing * divisions;

            // A tab stop of spacing / tabsPerGap lines the labels up with the ticks: for 3
            // divisions, 32 / 2 gives 16 px tabs, and two tabs per gap step 32 px, matching the
            // tick spacing.
            Broadcast.AddTabSpace(tickSpacing / tabsPerGap);
            // The cursors sit just outside each end of the line, with the left one offset by its
            // own width so its right edge is 3 px before the first tick.
            Broadcast.AddChangePosition(scaleUnit.leftCursor, posX - WordpadInterface.LeftCursor.Width - 3, 82, false);
            Broadcast.AddChangePosition(scaleUnit.rightCursor, endX + 3, 82, false);
            Broadcast.AddChangePosition(scaleUnit.upArrow, 76, 97, false);
            Broadcast.BeginPolyLine(Scale = Sprite(), ColourEnum.Black);
            Broadcast.AddPolyLinePoint(posX, 85);
            Broadcast.AddPolyLineTerminus(endX, 85);
            WordpadString scaleTab = new WordpadString(string.Empty, ColourEnum.Red, FontSizeEnum.Small, 
                160, 1, false);
            int labelValue = scaleMinimum;

            // Each pass adds a short vertical tick from y 83 to 88 into the same polyline as the
            // baseline and appends the next label, with tabs between labels but none after the
            // last.
            for (int i = 0; i < numberCount; i++)
            {
                var tabPos = posX + i * tickSpacing;
                Broadcast.AddPolyLinePoint(tabPos, 83);
                Broadcast.AddPolyLineTerminus(tabPos, 88);
                scaleTab.AppendString(labelValue.ToString());

                if (i < numberCount - 1)
                {
                    scaleTab.AppendTabs(tabsPerGap);
                }

                labelValue += scaleDirection;
            }

            Broadcast.EndPolyLine();
            Broadcast.AddChangePosition(scaleUnit.upArrow, posX - 4, 91, false);
            Broadcast.AddCreateText(Sprite(), scaleTab, posX, 73, false, TextAlignEnum.Left);
            // The grid has one column per value, so horizontal grid positions run from 0 to
            // numberCount - 1.
            Broadcast.AddCreateGrid(scaleUnit.upArrow, posX - 4, 91, tickSpacing * numberCount,
                0, numberCount, 1, false, false);
            Broadcast.AddKeyAction(KeyEnum.Left, scaleUnit.leftCursor, scaleUnit.dullCursorPalette, scaleUnit.brightCursorPalette);
            Broadcast.AddKeyAction(KeyEnum.Right, scaleUnit.rightCursor, scaleUnit.dullCursorPalette, scaleUnit.brightCursorPalette);
            Broadcast.DebugName = "scaleContent";
            AddMainEntryCall(Broadcast);
        }

        public ResourceReference List { get; private set; }

        public ResourceReference Scale { get; private set; }
    }
}
