using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;
using MILATOR.Wordvote.View;

namespace MILATOR.Wordvote.Application
{
    /// <summary>
    /// Saves and opens the quiz, the register and the game records as one file, keeps the saved
    /// flags and ends the program.
    /// </summary>
    internal class WordvoteApplication
    {
        private const string RootElement = "wordvote";
        private const string FileExtension = "xml";

        private IWin32Window owner;
        private bool isQuizSaved = true;
        private bool isRecordsSaved = true;
        private bool isPlayersSaved = true;
        private bool isIdentitiesSaved = true;

        /// <summary>
        /// Raised on the thread that changed a flag.
        /// </summary>
        public event EventHandler SavedStatusChanged;

        public bool IsSaved
        {
            get { return isQuizSaved && isRecordsSaved && isPlayersSaved && isIdentitiesSaved; }
        }

        public bool IsQuizSaved
        {
            get { return isQuizSaved; }
            set { if (isQuizSaved != value) { isQuizSaved = value; OnSavedStatusChanged(); } }
        }

        public bool IsRecordsSaved
        {
            get { return isRecordsSaved; }
            private set { if (isRecordsSaved != value) { isRecordsSaved = value; OnSavedStatusChanged(); } }
        }

        public bool IsPlayersSaved
        {
            get { return isPlayersSaved; }
            private set { if (isPlayersSaved != value) { isPlayersSaved = value; OnSavedStatusChanged(); } }
        }

        public bool IsIdentitiesSaved
        {
            get { return isIdentitiesSaved; }
            private set { if (isIdentitiesSaved != value) { isIdentitiesSaved = value; OnSavedStatusChanged(); } }
        }

        /// <summary>
        /// The current file's name without folder and extension; null before the first save or open.
        /// </summary>
        public string CurrentFileTitle
        {
            get
            {
                string fileName = WordvoteApp.TheFactory.CurrentFileName;
                return fileName == null ? null : Path.GetFileNameWithoutExtension(fileName);
            }
        }

        /// <summary>
        /// Any change to the quiz items, the records, the players or the identities marks that part
        /// unsaved. The main window owns the file dialogs.
        /// </summary>
        public void AttachToListeners(IWin32Window window)
        {
            owner = window;
            WordvoteApp.TheFactory.TheQuiz.Items.CollectionChanged += delegate { IsQuizSaved = false; };
            WordvoteApp.TheFactory.TheGame.Records.CollectionChanged += delegate { IsRecordsSaved = false; };
            WordvoteApp.TheRegister.Players.CollectionChanged += delegate { IsPlayersSaved = false; };
            WordvoteApp.TheRegister.Identities.CollectionChanged += delegate { IsIdentitiesSaved = false; };
        }

        /// <summary>
        /// Saves to the current file, or asks for one when there is none. A cancelled dialog leaves
        /// the flags unchanged.
        /// </summary>
        public void OnFileSave()
        {
            // As at the start of a vote, the editors' last changes are pulled into the quiz first.
            WordvoteApp.TheWindowManager.Questions.UpdateQuizFromUserInterface();
            string fileName = WordvoteApp.TheFactory.CurrentFileName;
            if (fileName == null)
            {
                using (var dialog = new SaveFileDialog())
                {
                    dialog.Filter = FileFilter;
                    dialog.DefaultExt = FileExtension;
                    if (dialog.ShowDialog(owner) != DialogResult.OK) return;
                    fileName = dialog.FileName;
                }
            }
            Save(fileName);
        }

        public void OnFileOpen()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = FileFilter;
                if (dialog.ShowDialog(owner) != DialogResult.OK) return;
                try
                {
                    Open(dialog.FileName);
                }
                catch (Exception)
                {
                    WordvoteApp.TheWindowManager.PromptBox(Path.GetFileName(dialog.FileName), Resources.MessageOpenFailedBody, PromptTypeEnum.Ok);
                }
            }
            WordvoteApp.TheWindowManager.Questions.CreateUserInterfaceFromQuiz();
            WordvoteApp.TheWindowManager.Participants.UpdateNameEntryMode();
        }

        /// <summary>
        /// The quiz and the register are written before the records, because their writes
        /// renumber the item and player indices that the records refer to.
        /// </summary>
        public void Save(string fileName)
        {
            using (var xml = new XmlTextWriter(fileName, Encoding.UTF8))
            {
                // The readers step past an element's text and then read on to the next element, so
                // the whitespace of indenting must separate the elements.
                xml.Formatting = Formatting.Indented;
                xml.WriteStartDocument();
                xml.WriteStartElement(RootElement);
                WordvoteApp.TheFactory.TheQuiz.Write(xml);
                WordvoteApp.TheRegister.Write(xml);
                WordvoteApp.TheFactory.TheGame.Write(xml);
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
            WordvoteApp.TheFactory.CurrentFileName = fileName;
            SetAllSaved();
        }

        /// <summary>
        /// Reads into the live quiz, register and game in file order, so the quiz and the register
        /// are in place before the records look up their items and players. A file that cannot be
        /// read leaves an empty quiz, register and game with no current file, so nothing half read
        /// is saved over any file, and the error is thrown on.
        /// </summary>
        public void Open(string fileName)
        {
            WordvoteApp.TheFactory.TheGame.Reset();
            try
            {
                Read(fileName);
                WordvoteApp.TheFactory.CurrentFileName = fileName;
            }
            catch (Exception)
            {
                WordvoteApp.TheFactory.TheGame.Reset();
                WordvoteApp.TheFactory.TheQuiz.Items.Clear();
                WordvoteApp.TheFactory.TheQuiz.PowerPointAttachmentId = Guid.Empty;
                WordvoteApp.TheRegister.Clear();
                WordvoteApp.TheFactory.CurrentFileName = null;
                throw;
            }
            finally
            {
                SetAllSaved();
                // Again behind the change notices that the read queued on the main thread.
                ThreadManager.DispatchToMain(SetAllSaved);
            }
        }

        private static void Read(string fileName)
        {
            using (var xml = new XmlTextReader(fileName))
            {
                if (xml.GoToElement(RootElement, null) == null)
                {
                    throw new XmlException("expected element <" + RootElement + "> not found");
                }
                string element;
                while ((element = xml.GoToElement(null, RootElement)) != null)
                {
                    if (element == Xml.GroupElement)
                        WordvoteApp.TheFactory.TheQuiz.Read(xml);
                    else if (element == Xml.RegisterElement)
                        WordvoteApp.TheRegister.Read(xml);
                    else if (element == Xml.GameElement)
                        WordvoteApp.TheFactory.TheGame.Read(xml);
                    else
                        throw new XmlException("unexpected element <" + element + ">");
                }
            }
        }

        /// <summary>
        /// Stops the game with the shutdown message to the handsets, releases PowerPoint, closes
        /// every window and ends the program.
        /// </summary>
        public void ExitApplication()
        {
            WordvoteApp.TheFactory.TheGame.Stop(true);
            WordvoteApp.ThePowerPointManager.Dispose();
            WordvoteApp.TheWindowManager.CloseAll();
            System.Windows.Application.Current.Shutdown();
        }

        private static string FileFilter
        {
            get { return "Wordvote (*." + FileExtension + ")|*." + FileExtension + "|" + Resources.FilterAllFiles + " (*.*)|*.*"; }
        }

        private void SetAllSaved()
        {
            isQuizSaved = true;
            isRecordsSaved = true;
            isPlayersSaved = true;
            isIdentitiesSaved = true;
            OnSavedStatusChanged();
        }

        private void OnSavedStatusChanged()
        {
            EventHandler handler = SavedStatusChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
