namespace MILATOR.Response.Wordpad.Interface
{
    using MILATOR.Response.Wordpad.Interface.Firmware;
    using MILATOR.Wordwall.Localization;
    using System;

    /// <summary>
    /// A common exception for all WordPad exceptions
    /// </summary>
    public abstract class WordpadException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadException"/> class.
        /// </summary>
        /// <param name="message">The Message.</param>
        public WordpadException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// WordPad Missing font glyph exception
    /// </summary>
    public class WordpadFontException : WordpadException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadFontException"/> class.
        /// </summary>
        public WordpadFontException() :
            base("Font character not recognised or too many different font characters")
        {
        }
    }

    /// <summary>
    /// WordPad Out of memory exception
    /// </summary>
    public class WordpadMemoryException : WordpadException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadMemoryException"/> class.
        /// </summary>
        public WordpadMemoryException() : base(Resources.MessageHardwareErrorOverrunBody)
        {
        }
    }

    /// <summary>
    /// WordPad time out exception
    /// </summary>
    public class WordpadTimeOutException : WordpadException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadTimeOutException"/> class.
        /// </summary>
        public WordpadTimeOutException() : base(Resources.MessageHardwareErrorNoResponseBody)
        {
        }
    }

    /// <summary>
    /// WordPad Bad firmware exception
    /// </summary>
    public class WordpadBadFirmwareException : WordpadException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WordpadBadFirmwareException"/> class.
        /// </summary>
        /// <param name="onBoardVersion">Version on board.</param>
        /// <param name="neededVersion">Version needed.</param>
        public WordpadBadFirmwareException(int onBoardVersion, int neededVersion) : base(string.Format(Resources.MessageFirmwareUpgrade, ProgramHelper.ConvertVersionToText(onBoardVersion), ProgramHelper.ConvertVersionToText(neededVersion)))
        {
        }
    }
}
