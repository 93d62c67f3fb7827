/*
 * Three public two-member enums with implicit values, so the first member of each is 0 and its
 * default.
 */
namespace MILATOR.Wordvote.Interface
{
    public enum SpecialEnum
    {
        Left,
        Right
    }    
    
    public enum SearchNameEnum
    {
        Name,
        Id
    }

    public enum FieldEnum
    {
        Forename,
        Surname
    }
}
