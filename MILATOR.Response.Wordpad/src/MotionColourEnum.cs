namespace MILATOR.Response.Wordpad
{
    /// <summary>
    /// How a colour motion moves between its two colours.
    /// </summary>
    public enum MotionColourEnum : byte
    {
        Linear
    }
}
