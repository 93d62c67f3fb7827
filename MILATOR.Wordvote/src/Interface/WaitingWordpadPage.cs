using System;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Pages;
using MILATOR.Response.Wordpad.Interface.Units;

namespace MILATOR.Wordvote.Interface
{
    /// <summary>
    /// Holding page shown while the session runs; it adds no units of its own.
    /// </summary>
    public class WaitingWordpadPage : WordpadPage
    {
        public WaitingWordpadPage()
        {
            // Keys are locked so presses on a waiting keypad are ignored.
            KeyLock = true;
        }

        public override void AddPageDependentUnits()
        {
            
        }

        /// <summary>
        /// Generates a list of WordpadInterfaceUnit types that are required to exist on this page.
        /// </summary>
        protected override Type[] ListRequiredInterfaceUnits()
        {
            return new Type[]
            {
                typeof(PleaseWaitWordpadInterfaceUnit), typeof(WaitingSquaresWordpadInterfaceUnit)
            };
        }
    }
}
