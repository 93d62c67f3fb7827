namespace MILATOR.Wordvote.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Xml {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Xml() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MILATOR.Wordvote.Properties.Xml", typeof(Xml).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AbcdProperty {
            get {
                return ResourceManager.GetString("AbcdProperty", resourceCulture);
            }
        }
        
        public static string AcceptedAnswerType {
            get {
                return ResourceManager.GetString("AcceptedAnswerType", resourceCulture);
            }
        }
        
        public static string CharactersProperty {
            get {
                return ResourceManager.GetString("CharactersProperty", resourceCulture);
            }
        }
        
        public static string CheckListType {
            get {
                return ResourceManager.GetString("CheckListType", resourceCulture);
            }
        }
        
        public static string ChoiceElement {
            get {
                return ResourceManager.GetString("ChoiceElement", resourceCulture);
            }
        }
        
        public static string ChoicesAllowedProperty {
            get {
                return ResourceManager.GetString("ChoicesAllowedProperty", resourceCulture);
            }
        }
        
        public static string ChoiceType {
            get {
                return ResourceManager.GetString("ChoiceType", resourceCulture);
            }
        }
        
        public static string ContentElement {
            get {
                return ResourceManager.GetString("ContentElement", resourceCulture);
            }
        }
        
        public static string DateAttribute {
            get {
                return ResourceManager.GetString("DateAttribute", resourceCulture);
            }
        }
        
        public static string DelayElement {
            get {
                return ResourceManager.GetString("DelayElement", resourceCulture);
            }
        }
        
        public static string DomainProperty {
            get {
                return ResourceManager.GetString("DomainProperty", resourceCulture);
            }
        }
        
        public static string EmailType {
            get {
                return ResourceManager.GetString("EmailType", resourceCulture);
            }
        }
        
        public static string ForenameElement {
            get {
                return ResourceManager.GetString("ForenameElement", resourceCulture);
            }
        }
        
        public static string GameElement {
            get {
                return ResourceManager.GetString("GameElement", resourceCulture);
            }
        }
        
        public static string GroupElement {
            get {
                return ResourceManager.GetString("GroupElement", resourceCulture);
            }
        }
        
        public static string IdElement {
            get {
                return ResourceManager.GetString("IdElement", resourceCulture);
            }
        }
        
        public static string IdentitiesElement {
            get {
                return ResourceManager.GetString("IdentitiesElement", resourceCulture);
            }
        }
        
        public static string IdentityElement {
            get {
                return ResourceManager.GetString("IdentityElement", resourceCulture);
            }
        }
        
        public static string IgnoreCaseProperty {
            get {
                return ResourceManager.GetString("IgnoreCaseProperty", resourceCulture);
            }
        }
        
        public static string IgnoreEndingsProperty {
            get {
                return ResourceManager.GetString("IgnoreEndingsProperty", resourceCulture);
            }
        }
        
        public static string IgnorePunctuationProperty {
            get {
                return ResourceManager.GetString("IgnorePunctuationProperty", resourceCulture);
            }
        }
        
        public static string IgnoreStopWordsProperty {
            get {
                return ResourceManager.GetString("IgnoreStopWordsProperty", resourceCulture);
            }
        }
        
        public static string ItemElement {
            get {
                return ResourceManager.GetString("ItemElement", resourceCulture);
            }
        }
        
        public static string MacAddressElement {
            get {
                return ResourceManager.GetString("MacAddressElement", resourceCulture);
            }
        }
        
        public static string MarksProperty {
            get {
                return ResourceManager.GetString("MarksProperty", resourceCulture);
            }
        }
        
        public static string MaximumProperty {
            get {
                return ResourceManager.GetString("MaximumProperty", resourceCulture);
            }
        }
        
        public static string MinimumProperty {
            get {
                return ResourceManager.GetString("MinimumProperty", resourceCulture);
            }
        }
        
        public static string MultipleChoiceType {
            get {
                return ResourceManager.GetString("MultipleChoiceType", resourceCulture);
            }
        }
        
        public static string NumberScaleType {
            get {
                return ResourceManager.GetString("NumberScaleType", resourceCulture);
            }
        }
        
        public static string NumericProperty {
            get {
                return ResourceManager.GetString("NumericProperty", resourceCulture);
            }
        }
        
        public static string OpenEndedType {
            get {
                return ResourceManager.GetString("OpenEndedType", resourceCulture);
            }
        }
        
        public static string OrderElement {
            get {
                return ResourceManager.GetString("OrderElement", resourceCulture);
            }
        }
        
        public static string PlayerElement {
            get {
                return ResourceManager.GetString("PlayerElement", resourceCulture);
            }
        }
        
        public static string PlayersElement {
            get {
                return ResourceManager.GetString("PlayersElement", resourceCulture);
            }
        }
        
        public static string PowerPointProperty {
            get {
                return ResourceManager.GetString("PowerPointProperty", resourceCulture);
            }
        }
        
        public static string QuestionProperty {
            get {
                return ResourceManager.GetString("QuestionProperty", resourceCulture);
            }
        }
        
        public static string QuizType {
            get {
                return ResourceManager.GetString("QuizType", resourceCulture);
            }
        }
        
        public static string RankElement {
            get {
                return ResourceManager.GetString("RankElement", resourceCulture);
            }
        }
        
        public static string RankOrderType {
            get {
                return ResourceManager.GetString("RankOrderType", resourceCulture);
            }
        }
        
        public static string ReadMeType {
            get {
                return ResourceManager.GetString("ReadMeType", resourceCulture);
            }
        }
        
        public static string RecordElement {
            get {
                return ResourceManager.GetString("RecordElement", resourceCulture);
            }
        }
        
        public static string RecordsElement {
            get {
                return ResourceManager.GetString("RecordsElement", resourceCulture);
            }
        }
        
        public static string RegisterElement {
            get {
                return ResourceManager.GetString("RegisterElement", resourceCulture);
            }
        }
        
        public static string SourceElement {
            get {
                return ResourceManager.GetString("SourceElement", resourceCulture);
            }
        }
        
        public static string SubitemElement {
            get {
                return ResourceManager.GetString("SubitemElement", resourceCulture);
            }
        }
        
        public static string SubmissionsProperty {
            get {
                return ResourceManager.GetString("SubmissionsProperty", resourceCulture);
            }
        }
        
        public static string SurnameElement {
            get {
                return ResourceManager.GetString("SurnameElement", resourceCulture);
            }
        }
        
        public static string TimeAttribute {
            get {
                return ResourceManager.GetString("TimeAttribute", resourceCulture);
            }
        }
        
        public static string TypeAttribute {
            get {
                return ResourceManager.GetString("TypeAttribute", resourceCulture);
            }
        }
    }
}
