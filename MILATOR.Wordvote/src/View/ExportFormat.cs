/*
 * Base class for export options, where each subclass reports a mode and a format whose display
 * titles come from resource arrays indexed by the enum's integer value. Subclasses opt in by
 * overriding CanExportItem or CanExportQuiz and the matching Export overload; the defaults report
 * false and throw NotSupportedException. Progress goes through StartProgress, ProgressPosition and
 * ProgressText, which draw on the progress page only when one is assigned. Helpers build
 * column-style letter names, double CSV quotes and save text through a dialog that prompts on
 * failure.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
    abstract class ExportFormat
    {
        /// <summary>
        /// Order must match ExportModeEnum's numeric values, because GetExportModeTitle indexes
        /// this array with the enum cast to int.
        /// </summary>
        private static readonly string[] exportModeTitles = new string[] {
            Properties.Resources.ExportChoiceDetailed,
            Properties.Resources.ExportChoiceSummary,
            Properties.Resources.ExportChoiceLog,
            Properties.Resources.ExportChoiceIndividual
        };
        private static readonly string[] exportFormatTitles = new string[] {
            Properties.Resources.ExportChoiceClipboard,
            Properties.Resources.ExportChoiceCsv,
            Properties.Resources.ExportChoiceExcel,
            Properties.Resources.ExportChoiceEmail
        };

        public abstract ExportModeEnum Mode { get; }
        public abstract ExportFormatEnum Format { get; }

        /// <summary>
        /// The bounds check means a cast value outside the array, such as a negative number, throws
        /// ArgumentOutOfRangeException rather than IndexOutOfRangeException.
        /// </summary>
        public static string GetExportModeTitle(ExportModeEnum mode)
        {
            int index = (int)mode;
            if (index < 0 || index >= exportModeTitles.Length)
                throw new ArgumentOutOfRangeException();
            return exportModeTitles[index];
        }
        public static string GetExportFormatTitle(ExportFormatEnum format)
        {
            int index = (int)format;
            if (index < 0 || index >= exportFormatTitles.Length)
                throw new ArgumentOutOfRangeException();
            return exportFormatTitles[index];
        }

        public string ExportModeTitle
        {
            get { return GetExportModeTitle(Mode); }
        }
        public string ExportFormatTitle
        {
            get { return GetExportFormatTitle(Format); }
        }
        public virtual bool CanExportItem
        {
            get { return false; }
        }
        public virtual bool CanExportQuiz
        {
            get { return false; }
        }
        public virtual void Export(QuizGroup quiz)
        {
            throw new NotSupportedException();
        }
        public virtual void Export(Item item, int questionIndex)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The page that shows the export's progress, if any; drawn by the Draw methods below.
        /// </summary>
        public ProgressBarPage ProgressBar
        {
            get { return (ProgressBarPage)this.progressBar; }
            set { this.progressBar = value; }
        }
        /// <summary>
        /// The position is reset to zero even without a page, so each export's ProgressPosition
        /// starts fresh.
        /// </summary>
        protected void StartProgress(string text, int maximum)
        {
            progressPosition = 0;
            if (this.progressBar == null)
                return;
            this.DrawStart(text, maximum);
        }
        protected int ProgressPosition
        {
            get { return progressPosition; }
            set
            {
                // The value is stored before the null check, so the getter still tracks progress
                // when nothing is drawn.
                progressPosition = value;
                if (this.progressBar == null)
                    return;
                this.DrawPosition(value);
            }
        }
        protected string ProgressText
        {
            set
            {
                if (this.progressBar == null)
                    return;
                this.DrawText(value);
            }
        }
        /// <summary>
        /// The Draw methods assume a page is attached, because the ProgressBar cast gives null when
        /// none is set. The callers check progressBar first.
        /// </summary>
        private void DrawStart(string text, int maximum)
        {
            this.ProgressBar.Text = text;
            this.ProgressBar.Maximum = maximum;
            this.ProgressBar.Redraw();
        }
        private void DrawPosition(int position)
        {
            this.ProgressBar.Position = position;
            this.ProgressBar.Redraw();
        }
        private void DrawText(string text)
        {
            this.ProgressBar.Text = text;
            this.ProgressBar.Redraw();
        }
        /// <summary>
        /// Adds offset to the letter and splits the distance from 'A' into a leading letter m-1 and
        /// a trailing letter d. For example, ('A', 2) gives n=67 and m=0, so the result is "C".
        /// ('A', 26) gives m=1 and d=0, so the result is "AA". ('A', 27) gives "AB".
        /// </summary>
        protected string Shift(char letter, int offset)
        {
            int n = (int)letter;
            n += offset;
            int d = (n - 65) % 26;
            int m = (n - 65) / 26;
            if (m == 0)
                return "" + ((char)n);
            else
            {
                m--;
                return "" + ((char)(m + 65)) + ((char)(d + 65));
            }
        }
        protected void ErrorPrompt()
        {
            WordvoteApp.TheWindowManager.PromptBox(
                Properties.Resources.MessageExportErrorTitle,
                Properties.Resources.MessageExportErrorBody,
                PromptTypeEnum.Ok);
        }
        /// <summary>
        /// Inside a quoted CSV field a literal quote is written twice, so say "hi" becomes say
        /// ""hi"".
        /// </summary>
        protected string DoubleTextQualifiers(string text)
        {
            return text.Replace("\"", "\"\"");
        }
        /// <summary>
        /// Any exception from opening or writing returns false instead of throwing. The finally
        /// block closes the writer in both paths, which flushes what was written. The StreamWriter
        /// path constructor overwrites an existing file.
        /// </summary>
        protected bool Save(string filename, string contents)
        {
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(filename);
                writer.Write(contents);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }
        protected void SaveCsv(string contents)
        {
            SaveFileDialog dialog = null;
            try
            {
                // A cancelled dialog writes nothing; a file that cannot be written shows the error
                // prompt, and any exception from the dialog is swallowed here.
                dialog = new SaveFileDialog();
                // Each filter entry pairs display text with a pattern, separated by '|'.
                // FilterIndex is one-based, so 1 preselects the CSV entry.
                dialog.Filter = Properties.Resources.FilterCsvFiles + " (*.csv)|*.csv|" +
                    Properties.Resources.FilterAllFiles + " (*.*)|*.*";
                dialog.FilterIndex = 1;
                if (dialog.ShowDialog() == DialogResult.OK && !Save(dialog.FileName, contents))
                    ErrorPrompt();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dialog != null)
                    dialog.Dispose();
            }
        }

        private int progressPosition;
        /// <summary>
        /// Held as object and cast in the ProgressBar getter. Null means the progress calls only
        /// track the position.
        /// </summary>
        private object progressBar;
    };
}
