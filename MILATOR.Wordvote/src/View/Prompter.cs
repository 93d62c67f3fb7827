/*
 * Two public enums; the semicolon after PromptReturnEnum is an empty declaration that C# permits.
 */
namespace MILATOR.Wordvote.View 
{
    public enum PromptReturnEnum { Ok, Cancel, Yes, No, Ignore, Repair };

    public enum NameImportMode { Ignore, Forename, Surname, UniqueId }

}
