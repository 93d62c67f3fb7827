/*
 * Defines the page shown when a section is complete; it adds no units of its own and redraws only
 * through the base page. It reacts to a single key: Star tells the game to start a command for the
 * player on the pressing device. The four interface units it needs are listed by type.
 */
using System;

using MILATOR.Response.Wordpad.Device;
using MILATOR.Response.Wordpad.Game;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;

namespace MILATOR.Wordvote.Interface
{
    public class SectionCompleteWordpadPage : WordpadPage
    {
        public override void AddPageDependentUnits()
        {
        }

        protected override void AddToRedrawPaintStream(PaintStream paintStream, WordpadPlayer player, WordpadInterface parentInterface)
        {
            base.AddToRedrawPaintStream(paintStream, player, parentInterface);
        }

        public override void ProcessKeyPress(IWordpadGame game, WordpadDeviceNode node, KeyEnum key) 
        {
            // Every key other than Star is ignored on this page.
            if (key == KeyEnum.Star)
            {
                game.OnWordpadCommandStart(node.WordpadPlayer);
            }
        }

        /// <summary>
        /// Types of the units the page expects to be present; the order is kept as listed.
        /// </summary>
        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[] { typeof(SectionCompleteWordpadInterfaceUnit),
                                       typeof(WaitingSquaresWordpadInterfaceUnit), typeof(SpecialButtonsWordpadInterfaceUnit), typeof(ContentForSpecialButtonsWordpadInterfaceUnit)
                                     };
        }
    }
}
