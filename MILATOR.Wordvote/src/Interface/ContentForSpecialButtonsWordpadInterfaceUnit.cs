/*
 * Builds one broadcast that relabels one of the two special buttons and can hide the other side's
 * button and label. Only members that are non-null are hidden, and the new label is drawn large in
 * red.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Response.Wordpad.Interface.Units;


namespace MILATOR.Wordvote.Interface
{
    public class ContentForSpecialButtonsWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public ContentForSpecialButtonsWordpadInterfaceUnit(SpecialButtonsWordpadInterfaceUnit specialButtons, 
            string labelChange, SpecialEnum whichToChange, bool hideOtherButton)
        {
            this.CreateBroadcasts(1);

            // Hiding targets the side opposite whichToChange, so changing Left hides the right
            // pair and any other value hides the left pair.
            if (hideOtherButton)
            {
                if (whichToChange == SpecialEnum.Left)
                {
                    if (specialButtons.RightText != null)
                    {
                        Broadcast.AddChangeVisibility(specialButtons.RightText, false, false);
                    }
                    if (specialButtons.RightButton != null)
                    {
                        Broadcast.AddChangeVisibility(specialButtons.RightButton, false, false);
                    }
                }
                else
                {
                    if (specialButtons.LeftText != null)
                    {
                        Broadcast.AddChangeVisibility(specialButtons.LeftText, false, false);
                    }
                    if (specialButtons.LeftButton != null)
                    {
                        Broadcast.AddChangeVisibility(specialButtons.LeftButton, false, false);
                    }
                }
            }

            var text = new WordpadString(labelChange, ColourEnum.Red, FontSizeEnum.Large, 160, 1, false);
            // The right label is moved to x = 148 minus its width, so its right edge stays at 148
            // whatever the text length; the left label keeps its position.
            if (whichToChange == SpecialEnum.Right)
            {
                Broadcast.AddChangePosition(specialButtons.RightText, 148-text.Width, 115, false);
                Broadcast.AddChangeText(specialButtons.RightText, text);
            }
            else
            {
                Broadcast.AddChangeText(specialButtons.LeftText, text);
            }

            Broadcast.DebugName = "specialButtonsContent";
            this.AddMainEntryCalls();
        }
    }
}
