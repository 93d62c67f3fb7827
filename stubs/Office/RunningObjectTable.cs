// Stand-in for the system's table of running COM objects, where an Office program that is running can be found by
// its ProgID (what Marshal.GetActiveObject reads on Windows). The PowerPoint stand-in registers itself here.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Office.Stubs
{
    public static class RunningObjectTable
    {
        /// <summary>The error Windows gives when no object with the ProgID is running (MK_E_UNAVAILABLE).</summary>
        private const int Unavailable = unchecked ((int)0x800401E3);

        private static readonly Dictionary<string, object> running = new Dictionary<string, object> ();

        /// <summary>Same contract as Marshal.GetActiveObject: the running object, or a COMException.</summary>
        public static object GetActiveObject (string progID)
        {
            lock (running)
            {
                object instance;
                if (running.TryGetValue (progID, out instance))
                {
                    return instance;
                }
            }

            throw new COMException ("Operation unavailable", Unavailable);
        }

        internal static void Register (string progID, object instance)
        {
            lock (running)
            {
                running[progID] = instance;
            }
        }

        internal static void Revoke (string progID, object instance)
        {
            lock (running)
            {
                object registered;
                if (running.TryGetValue (progID, out registered) && registered == instance)
                {
                    running.Remove (progID);
                }
            }
        }
    }
}
