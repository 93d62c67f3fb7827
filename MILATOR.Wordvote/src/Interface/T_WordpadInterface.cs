/*
 * Overrides the page-independent unit setup so that this interface adds a single
 * T_WordpadInterfaceUnit through the base class.
 */
using MILATOR.Response.Wordpad.Interface.Units;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Response.Wordpad.Interface.Image;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.Interface
{
    public class T_WordpadInterface : WordpadInterface
    {
        protected override void CreatePageIndependentInterfaceUnits()
        {
            base.AddPageIndependentUnit(new T_WordpadInterfaceUnit());
        }
    }
}
