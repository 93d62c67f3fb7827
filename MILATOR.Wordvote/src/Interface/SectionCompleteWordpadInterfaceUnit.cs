/*
 * Builds one broadcast that writes a small section-complete message at (0, 55) in the
 * preferred-action colour and registers it through AddMainEntryCalls; the text sprite is created
 * with a null name and is not kept.
 */
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    public class SectionCompleteWordpadInterfaceUnit : WordpadInterfaceUnit
    {
        public SectionCompleteWordpadInterfaceUnit()
        {
            CreateBroadcasts(1);

            Broadcast.AddCreateText
            (
                Sprite(null),
                new WordpadString(Properties.Resources.WordpadSectionComplete, ColourEnum.PreferredAction, FontSizeEnum.Small, 160, 1, false),
                0, 55, false, TextAlignEnum.Left
            );

            Broadcast.DebugName = "sectionComplete";

            AddMainEntryCalls();
        }
    }
}
