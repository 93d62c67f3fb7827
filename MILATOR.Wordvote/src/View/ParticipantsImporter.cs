using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using MILATOR.Response.Wordpad.Interface;
using MILATOR.Wordvote.Application;
using MILATOR.Wordvote.Logic.Registers;
using MILATOR.Wordvote.Properties;
using MILATOR.Wordvote.Toolbox;
using System.Windows.Forms;
using System.Windows.Navigation;
using Microsoft.Office.Interop.Excel;
using Clipboard = System.Windows.Clipboard;
using TextDataFormat = System.Windows.TextDataFormat;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// An participants import tool
    /// </summary>
    internal class ParticipantsImporter : IDisposable
    {
        /// <summary>
        /// The raw text
        /// </summary>
        private string rawText;

        /// <summary>
        /// The ignored rows
        /// </summary>
        private List<RowData> ignoredRows;

        /// <summary>
        /// Initializes a new instance of the ParticipantsImporter class
        /// </summary>
        public ParticipantsImporter()
        {
            this.Columns = 0;
            this.ForenameColumn = this.SurnameColumn = this.UniqueIdColumn = -1;
            this.Rows = new ObservableList<RowData>();
            this.ignoredRows = new List<RowData>();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ParticipantsImporter()
        {
            this.DestroyExcelObjects();
        }

        /// <summary>
        /// An event fired when the importer is finished
        /// </summary>
        public ReturnEventHandler<bool> Return
        {
            get { return (ReturnEventHandler<bool>)this.returnHandler; }
            set { this.returnHandler = value; }
        }

        private Delegate returnHandler;

        /// <summary>
        /// Gets a value indicating whether is there text on the clipboard
        /// </summary>
        public static bool IsTextOnTheClipboard
        {
            get
            {
                bool hasText = Clipboard.ContainsText(TextDataFormat.Text) || Clipboard.ContainsText(TextDataFormat.UnicodeText);
                if (!hasText)
                {
                    return false;
                }

                var text = ClipboardText;
                if (string.IsNullOrWhiteSpace(text))
                {
                    return false;
                }

                // Only multi-line text is offered as a class list; a single line is not treated as
                // importable.
                return text.Contains("\r") || text.Contains("\n");
            }
        }

        /// <summary>
        /// Gets or sets the forename column
        /// </summary>
        public int ForenameColumn { get; set; }

        /// <summary>
        /// Gets or sets the surname column
        /// </summary>
        public int SurnameColumn { get; set; }

        /// <summary>
        /// Gets or sets the unique id column
        /// </summary>
        public int UniqueIdColumn { get; set; }

        /// <summary>
        /// Gets the number of columns
        /// </summary>
        public int Columns { get; private set; }

        /// <summary>
        /// Gets the rows
        /// </summary>
        public ObservableList<RowData> Rows { get; private set; }

        /// <summary>
        /// Gets or sets the ignored rows
        /// </summary>
        public int IgnoredRows
        {
            get
            {
                return this.ignoredRows.Count;
            }

            set
            {
                if (value < 0)
                {
                    return;
                }

                // Lowering the count moves the most recently ignored rows back to the front of
                // Rows, restoring their order.
                if (value < this.ignoredRows.Count)
                {
                    while (value != this.ignoredRows.Count)
                    {
                        if (this.ignoredRows.Count == 0)
                        {
                            return;
                        }

                        this.Rows.Insert(0, this.ignoredRows[this.ignoredRows.Count - 1]);
                        this.ignoredRows.RemoveAt(this.ignoredRows.Count - 1);
                    }

                    return;
                }

                if (value > this.ignoredRows.Count)
                {
                    while (value != this.ignoredRows.Count)
                    {
                        // Raising the count beyond the available rows stops early, so the getter
                        // can return less than was set.
                        if (this.Rows.Count == 0)
                        {
                            return;
                        }

                        this.ignoredRows.Add(this.Rows[0]);
                        this.Rows.RemoveAt(0);
                    }

                    return; 
                }
            }
        }

        /// <summary>
        /// Gets the clipboard text
        /// </summary>
        private static string ClipboardText
        {
            get
            {
                string text;
                if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
                {
                    text = Clipboard.GetText(TextDataFormat.UnicodeText);
                }
                else
                {
                    text = Clipboard.GetText(TextDataFormat.Text);
                }
                return text;
            }
        }

        /// <summary>
        /// Select an identities file to import
        /// </summary>
        public void Import()
        {
            // With no usable clipboard text the file dialog opens without asking.
            var import = PromptReturnEnum.No;
            if (IsTextOnTheClipboard)
            {
                import = WordvoteApp.TheWindowManager.PromptBox(Resources.ImportParticipantsHeading, Resources.ImportParticipantsClipboard, PromptTypeEnum.YesNoCancel);
            }

            switch (import)
            {
                case PromptReturnEnum.Yes:
                    this.Paste();
                    break;

                case PromptReturnEnum.No:
                    this.Open();
                    break;

                case PromptReturnEnum.Cancel:
                    this.InvokeReturn(false);
                    break;
            }
        }

        /// <summary>
        /// Invoke the return event indicating something happened
        /// </summary>
        /// <param name="result">
        /// True if something was done, false otherwise
        /// </param>
        private void InvokeReturn(bool result)
        {
            // Throws if no handler has been attached to Return.
            this.Return.Invoke(this, new ReturnEventArgs<bool>(result));
        }

        /// <summary>
        /// Open a spreadsheet file
        /// </summary>
        public void Open()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();

            dialog.Filter = Resources.FilterSpreadsheetAndTextFiles + @" |*.xls;*.xlsx;*.csv;*.txt|" + Resources.FilterSpreadsheetFiles + @" (*.xls)|*.xls;*.xlsx|" + Resources.FilterCsvFiles + @" (*.csv)|*.csv|" + Resources.FilterTextFiles + @" (*.txt)|*.txt|" + Resources.FilterAllFiles + @" (*.*)|*.*";
            dialog.FilterIndex = 1;
            if (dialog.ShowDialog(WordvoteApp.TheWindowManager.Big) != DialogResult.OK)
            {
                this.InvokeReturn(false);
                return;
            }

            var split = dialog.FileName.Split('.');
            var ext = split[split.Length - 1].ToLowerInvariant();

            if (ext == "xls" || ext == "xlsx")
            {
                this.OpenExcel(dialog.FileName);
            }
            else
            {
                this.OpenText(dialog.FileName);
            }
        }

        /// <summary>
        /// Import success
        /// </summary>
        private void ImportSuccess()
        {
            var page = new ParticipantsImportPage(this);
            // The handler is attached after navigation; the page must not return before that.
            this.Frame.Navigate(page);
            page.Return = (sender, e) =>
                {
                    if (e.Result)
                    {
                        // Identities are replaced only when the teacher confirms the preview.
                        this.ImportIdentities();
                    }

                    this.InvokeReturn(e.Result);
                };
        }

        /// <summary>
        /// Import failed
        /// </summary>
        private void ImportFailed()
        {
            WordvoteApp.TheWindowManager.PromptBox(Resources.ImportParticipantsHeading, Resources.MessageImportFailedBody, PromptTypeEnum.Ok);
            this.InvokeReturn(false);
        }

        /// <summary>
        /// Gets or sets the import frame
        /// </summary>
        public Frame Frame
        {
            get { return (Frame)this.frame; }
            set { this.frame = value; }
        }

        private object frame;

        /// <summary>
        /// The excel objects
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application application;

        /// <summary>
        /// The excel workbooks
        /// </summary>
        private Workbooks workbooks;

        /// <summary>
        /// The excel workbook
        /// </summary>
        private Workbook workbook;

        /// <summary>
        /// Destroy the excel objects
        /// </summary>
        private void DestroyExcelObjects()
        {
            if (this.application != null)
            {
                this.application.Quit();
                this.application = null;
                this.workbooks = null;
                this.workbook = null;
                // Collecting helps release the COM references so the hidden Excel process can
                // exit.
                GC.Collect();
            }
        }

        /// <summary>
        /// Implement the dispose pattern
        /// </summary>
        public void Dispose()
        {
            this.DestroyExcelObjects();

            //// it does not need to be finalized unnecessarily 
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Open an excel file
        /// </summary>
        /// <param name="fileName">
        /// The filename
        /// </param>
        private void OpenExcel(string fileName)
        {
            if (this.Frame == null)
            {
                // The worksheet choice and progress are shown as pages in this frame, so it must
                // exist before Excel starts.
                throw new InvalidOperationException("Frame property must be set for excel import");
            }

            var sheets = this.OpenWorkbook(fileName);
            if (sheets == null)
            {
                return;
            }

            var worksheetPage = new ComboBoxPage(Resources.ImportExcelWorksheet + ":", sheets.ToArray(), 0);
            this.Frame.Navigate(worksheetPage);
            worksheetPage.Return = (sender, e) => this.ReadWorksheet(e.Result, maxRow =>
                {
                    var progressBarPage = new ProgressBarPage { Maximum = maxRow };
                    this.Frame.Navigate(progressBarPage);
                    return progressBarPage;
                });
        }

        /// <summary>
        /// Open the workbook in a hidden Excel and list its worksheets; null when it cannot be
        /// opened, once Excel is shut down and the failure shown
        /// </summary>
        /// <param name="fileName">
        /// The filename
        /// </param>
        private List<string> OpenWorkbook(string fileName)
        {
            // Any Excel instance left from an earlier import is shut down before a new one starts.
            this.DestroyExcelObjects();

            //// open the excel application
            this.application = new Microsoft.Office.Interop.Excel.Application();
            this.application.Visible = false;

            // open the workbook
            this.workbooks = this.application.Workbooks;
            try
            {
                this.workbook = this.workbooks.Open(fileName, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }
            catch
            {
                // A corrupt or locked file, as in OpenText.
                this.DestroyExcelObjects();
                this.ImportFailed();
                return null;
            }

            // select worksheet
            var sheets = new List<string>();
            foreach (Worksheet sheet in this.workbook.Sheets)
            {
                sheets.Add(sheet.Name);
            }

            return sheets;
        }

        /// <summary>
        /// Read the chosen worksheet into the rows
        /// </summary>
        /// <param name="worksheetIndex">
        /// The worksheet chosen, -1 if the choice was cancelled
        /// </param>
        /// <param name="showProgress">
        /// Shows the progress page for the given number of rows and returns it
        /// </param>
        private void ReadWorksheet(int worksheetIndex, Func<int, dynamic> showProgress)
        {
            if (worksheetIndex == -1)
            {
                this.DestroyExcelObjects();
                this.ImportFailed();
                return;
            }

            // load the file
            var worksheet = (Worksheet)this.workbook.Sheets[worksheetIndex + 1];
            var maxRow = worksheet.UsedRange.Rows.Count;

            var progressBarPage = showProgress(maxRow);

            this.Columns = worksheet.UsedRange.Columns.Count;
            // A header plus at least one data row is needed; one row is treated as a
            // failure.
            if (maxRow < 2 || this.Columns < 1)
            {
                this.DestroyExcelObjects();
                this.ImportFailed();
                return;
            }

            this.Rows.Clear();
            // Excel rows and columns are 1-based; rowData stays 0-based, hence j + 1.
            for (int i = 1; i <= maxRow; i++)
            {
                progressBarPage.Text = string.Format(Resources.ProgressImportRow, i);
                var rowData = new string[this.Columns];
                bool isNotEmpty = false;
                for (int j = 0; j < this.Columns; j++)
                {
                    rowData[j] = worksheet.UsedRange[i, j + 1].Text;
                    if (!string.IsNullOrWhiteSpace(rowData[j]))
                    {
                        isNotEmpty = true;
                    }
                }

                // Fully blank rows are dropped, so Rows can hold fewer entries than
                // maxRow.
                if (isNotEmpty)
                {
                    this.Rows.Add(new RowData(rowData));
                }

                progressBarPage.Position = i;
            }

            // Excel is closed before the preview so it does not stay open while the
            // teacher decides.
            this.DestroyExcelObjects();

            this.ImportSuccess();
        }

        /// <summary>
        /// Open a text file
        /// </summary>
        /// <param name="fileName">
        /// The filename
        /// </param>
        private void OpenText(string fileName)
        {
            try
            {
                var sr = new System.IO.StreamReader(fileName);
                this.rawText = string.Empty;

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // Lines are rejoined with '\n' so ParseText sees the same form as clipboard
                    // text.
                    this.rawText += line + '\n';
                }

                sr.Close();
            }
            catch
            {
                this.ImportFailed();
                return;
            }

            this.ParseText();
        }

        /// <summary>
        /// Paste from clipboard
        /// </summary>
        private void Paste()
        {
            // The file path never clears Rows, so rows from an earlier import there would remain.
            this.Rows.Clear();
            this.rawText = ClipboardText;
            this.ParseText();
        }

        /// <summary>
        /// Import identities from the current data
        /// </summary>
        private void ImportIdentities()
        {
            // Cleared so the exclusion list reported below covers only this import.
            WordpadString.FilterForTypingExclusions = string.Empty;

            // The import replaces the whole register rather than merging into it.
            WordvoteApp.TheRegister.Identities.Clear();

            bool overrun = false;
            bool filtered = false;

            foreach (RowData row in this.Rows)
            {
                var participant = new Identity();

                // -1 means the column was not chosen; out-of-range indexes are skipped as well.
                if (this.ForenameColumn != -1 && this.ForenameColumn < row.ColumnData.Length)
                {
                    string forename = row.ColumnData[this.ForenameColumn];
                    if (WordpadString.FilterForTyping(ref forename))
                    {
                        filtered = true;
                    }
                    participant.Forename = forename;
                }

                if (this.SurnameColumn != -1 && this.SurnameColumn < row.ColumnData.Length)
                {
                    string surname = row.ColumnData[this.SurnameColumn];
                    if (WordpadString.FilterForTyping(ref surname))
                    {
                        filtered = true;
                    }
                    participant.Surname = surname;
                }

                if (this.UniqueIdColumn != -1 && this.UniqueIdColumn < row.ColumnData.Length)
                {
                    string uniqueId = row.ColumnData[this.UniqueIdColumn];
                    if (WordpadString.FilterForTyping(ref uniqueId))
                    {
                        filtered = true;
                    }
                    // Ids of 50 characters or more are cut to 49, e.g. a 60-character id keeps its
                    // first 49.
                    if (uniqueId.Length >= 50)
                    {
                        participant.UniqueId = uniqueId.Substring(0, 49);
                        overrun = true;
                    }
                    else
                    {
                        participant.UniqueId = uniqueId;
                    }
                }

                // The order number is the position in the register, so it follows the row order:
                // 0, 1, 2 and so on.
                participant.ImportOrder = WordvoteApp.TheRegister.Identities.Count;
                WordvoteApp.TheRegister.Identities.Add(participant);
            }

            if (filtered)
            {
                PromptWarning(string.Format(Resources.MessageImportFilterErrorBody, WordpadString.FilterForTypingExclusions));
            }

            if (overrun)
            {
                PromptWarning(Resources.MessageImportOverrunErrorBody);
            }
        }

        /// <summary>
        /// Show an import warning
        /// </summary>
        /// <param name="body">
        /// The warning
        /// </param>
        private static void PromptWarning(string body)
        {
            WordvoteApp.TheWindowManager.PromptBox(Resources.ImportParticipantsHeading, body, PromptTypeEnum.Ok);
        }

        /// <summary>
        /// Parse the text data
        /// </summary>
        private void ParseText()
        {
            if (string.IsNullOrWhiteSpace(this.rawText))
            {
                this.ImportFailed();
                return;
            }

            // always reset column count since this is how we tell if the import worked or not
            this.Columns = 0;

            // Splitting on both '\r' and '\n' turns "\r\n" into an extra empty entry; blank
            // entries are skipped below.
            var lines = this.rawText.Split(new[] { '\r', '\n' });
            if (lines.Length < 2)
            {
                this.ImportFailed();
                return;
            }

            foreach (var line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    // Tab, comma and semicolon all separate columns, so quoted fields containing
                    // commas split apart.
                    var split = line.Split('\t', ',', ';');
                    if (split.Length > this.Columns)
                    {
                        this.Columns = split.Length;
                    }

                    this.Rows.Add(new RowData(split));
                }
            }

            // Reached only when every line was blank.
            if (this.Columns == 0)
            {
                this.ImportFailed();
                return;
            }

            // Rows of uneven width are padded so every row has as many cells as the widest.
            foreach (var row in this.Rows)
            {
                row.Pad(this.Columns);
            }

            this.ImportSuccess();
        }
    }
}
