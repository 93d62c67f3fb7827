namespace MILATOR.Response.Wordpad.Interface
{
    /// <summary>
    /// A sprite, palette or cursor id, local to its unit until the interface moves it to a
    /// global id.
    /// </summary>
    public class ResourceReference
    {
        public ResourceReference(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Moves the id from the offset it had to a new one, e.g. (0, 32) turns id 3 into 35.
        /// </summary>
        public void ApplyOffset(int oldOffset, int newOffset)
        {
            Id += newOffset - oldOffset;
        }
    }
}
