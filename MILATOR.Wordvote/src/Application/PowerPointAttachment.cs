using System;

namespace MILATOR.Wordvote.Application
{
    using MILATOR.Wordvote.Properties;

    /// <summary>
    /// The power point attachment
    /// </summary>
    public class PowerPointAttachment
    {
        /// <summary>
        /// The split character
        /// </summary>
        private const char SplitCharacter = ';';

        /// <param name="id">PowerPoint id</param>
        /// <param name="slideIndex">1-based slide index</param>
        public PowerPointAttachment(Guid id, int slideIndex)
        {
            this.Id = id;
            this.SlideIndex = slideIndex;
        }

        /// <summary>
        /// Parse from string
        /// </summary>
        /// <param name="value">
        /// The value
        /// </param>
        /// <returns>
        /// The Power Point attachment
        /// </returns>
        public static PowerPointAttachment Parse(string value)
        {
            // The format is "guid;index", as produced by ToString, so exactly two parts are
            // required.
            var split = value.Split(SplitCharacter);
            if (split.Length != 2)
            {
                // A wrong part count gives null, but a bad guid or number in two parts throws from
                // the Parse calls.
                return null;
            }

            return new PowerPointAttachment(Guid.Parse(split[0]), int.Parse(split[1]));
        }

        /// <summary>
        /// Return string representation
        /// </summary>
        /// <returns>
        /// The string
        /// </returns>
        public override string ToString()
        {
            // Must stay in step with Parse: the id, the separator, then the slide index.
            return this.Id.ToString() + SplitCharacter + this.SlideIndex.ToString();
        }

        /// <summary>
        /// Gets the id
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the slide index
        /// </summary>
        public int SlideIndex { get; set; }

        /// <summary>
        /// Gets the label
        /// </summary>
        public string Label
        {
            get
            {
                return string.Format(Resources.PowerPointAttachLabel, this.SlideIndex);
            }
        }
    }
}
