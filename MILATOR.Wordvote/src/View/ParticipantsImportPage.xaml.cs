using System;
using System.Windows;
using System.Windows.Controls;
using MILATOR.Wordvote.Application;
using MILATOR.Response.Core;
using MILATOR.Wordvote.Properties;

namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Page used to support the participant importing process.
    /// </summary>
    internal partial class ParticipantsImportPage : PageReturn<bool>
    {
        private ParticipantsImporter importData;
        private ComboBox[] comboBoxes;

        public ParticipantsImporter ImportData
        {
            get
            {
                return this.importData;
            }

            set
            {
                // Set the import data.
                this.importData = value;

                // Add the necessary columns.
                this.InitHeaders();

                // Attempt to match the import headings to the expected column data.
                this.MatchHeaders();

                // Set the grid to display the import table data.
                this.ImportTable.ItemsSource = this.importData.Rows;

                // Attach to header value change events.
                for (int i = 0; i < this.comboBoxes.Length; ++i)
                {
                    ComboBox box = this.comboBoxes[i];
                    // Copied per loop pass so each handler keeps its own column index instead of
                    // the final loop value.
                    int index = i;
                    box.SelectionChanged += delegate (object sender, SelectionChangedEventArgs e)
                    {
                        // Assumes the combo box items are in NameImportMode order: ignore,
                        // forename, surname, ID.
                        NameImportMode mode = (NameImportMode)((ComboBox)sender).SelectedIndex;
                        this.OnHeaderChanged(index, mode);
                    };
                }
            }
        }

        public ParticipantsImportPage(ParticipantsImporter importData)
        {
            this.InitializeComponent();
            this.ImportData = importData;

            // Attach to events for this dialog object.
            this.IgnoreRows.ValueChanged += delegate (object sender, RoutedEventArgs e)
            {
                // Wired after ImportData is set, so the row count chosen by MatchHeaders does not
                // raise this handler.
                this.importData.IgnoredRows = this.IgnoreRows.Value;
            };

            this.CancelButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                this.InvokeReturn(false);
            };

            this.OkButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                this.InvokeReturn(true);
            };
        }

        static readonly string[] columnTitles = new string[]
        {
            Properties.Resources.ImportIgnore,
            Properties.Resources.ExportForename,
            Properties.Resources.ExportSurname,
            Properties.Resources.ExportId
        };

        /// <summary>
        /// Accepted English header spellings, in the same order as columnTitles; index 0 is never
        /// compared.
        /// </summary>
        static readonly string[] alternativeColumnTitles = new string[]
        {
            null,
            "First Name",
            "Last Name",
            "ID"
        };

        private void InitHeaders()
        {
            // One combo box per column; the indexes line up with ColumnData positions.
            this.comboBoxes = new ComboBox[this.importData.Columns];

            for (int i = 0; i < this.importData.Columns; ++i)
            {
                // Create a column.
                DataGridTextColumn column = new DataGridTextColumn();

                // Create a data binding for the column.
                column.Binding = new System.Windows.Data.Binding("ColumnData[" + i + "]");

                // Create a combo box for the column header.
                ComboBoxItem item;
                ComboBox box = new ComboBox();
                box.Style = (Style)WordvoteApp.TheResourceDictionary["DataGridHeaderComboBox"];
                foreach (string title in columnTitles)
                {
                    item = new ComboBoxItem();
                    item.Content = title;
                    box.Items.Add(item);
                }
                column.Header = box;

                // Add the column box to a collection so we can attach events later.
                this.comboBoxes[i] = box;

                // Automatically select the first combo box item by default.
                box.SelectedIndex = 0;

                // Add the column.
                this.ImportTable.Columns.Add(column);
            }
        }

        /// <summary>
        /// Looks for the first row whose cells name a column; that row and all before it are
        /// skipped. If none matches, the first two columns become forename and surname.
        /// </summary>
        private void MatchHeaders()
        {
            bool setRows = false;
            int rowIndex = 0;
            this.importData.IgnoredRows = 0;

            bool[] setHeaders = new bool[columnTitles.Length];
            foreach (RowData data in this.importData.Rows)
            {
                int columnIndex = 0;

                foreach (string column in data.ColumnData)
                {
                    // A null cell here throws.
                    string columnLower = column.Trim().ToLower();
                    for (int headerOptionIndex = 1; headerOptionIndex < columnTitles.Length; headerOptionIndex++)
                    {
                        bool isMatch = false;
                        string headerTitle = columnTitles[headerOptionIndex].Trim().ToLower();
                        if (headerTitle == columnLower)
                        {
                            isMatch = true;
                        }
                        else
                        {
                            headerTitle = alternativeColumnTitles[headerOptionIndex].Trim().ToLower();
                            if (headerTitle == columnLower)
                            {
                                isMatch = true;
                            }
                        }

                        if (isMatch)
                        {
                            if (!setRows)
                            {
                                setRows = true;
                                // One more than the row index, so the header row itself is
                                // skipped, e.g. a header on row 2 gives 3.
                                this.importData.IgnoredRows = rowIndex + 1;
                            }

                            // Only the first column matching a title is used; later duplicates
                            // stay at Ignore.
                            if (setHeaders[headerOptionIndex])
                            {
                                continue;
                            }

                            setHeaders[headerOptionIndex] = true;
                            // Set before the SelectionChanged handlers are attached, so assigning
                            // the import columns directly below is required.
                            this.comboBoxes[columnIndex].SelectedIndex = headerOptionIndex;

                            switch ((NameImportMode)headerOptionIndex)
                            {
                                case NameImportMode.Forename:
                                    this.importData.ForenameColumn = columnIndex;
                                    break;

                                case NameImportMode.Surname:
                                    this.importData.SurnameColumn = columnIndex;
                                    break;

                                case NameImportMode.UniqueId:
                                    this.importData.UniqueIdColumn = columnIndex;
                                    break;
                            }
                        }
                    }

                    columnIndex++;
                }
                if (setRows)
                {
                    this.IgnoreRows.Value = this.importData.IgnoredRows;
                    return;
                }
                rowIndex++;
            }

            // Fallback when no header row is found: forename, surname and ID columns are chosen
            // here without handlers.
            if (this.importData.Columns > 0)
            {
                this.comboBoxes[0].SelectedIndex = (int)NameImportMode.Forename;
                this.importData.ForenameColumn = 0;
            }
            else
            {
                this.importData.ForenameColumn = -1;
            }

            if (this.importData.Columns > 1)
            {
                this.comboBoxes[1].SelectedIndex = (int)NameImportMode.Surname;
                this.importData.SurnameColumn = 1;
            }
            else
            {
                this.importData.SurnameColumn = -1;
            }

            this.importData.UniqueIdColumn = -1;
        }

        /// <summary>
        /// Sets the correct column import mode when a column header is changed.
        /// </summary>
        /// <param name="columnIndex">The index of the column header.</param>
        /// <param name="selectedMode">The new matching mode for the column.</param>
        private void OnHeaderChanged(int columnIndex, NameImportMode selectedMode)
        {
            // Keeps each role on at most one column: choosing a role resets the column that had it
            // to Ignore, which calls this method again for that column. A column holds one role,
            // so the role it had before is dropped first.
            if (selectedMode != NameImportMode.Ignore)
            {
                this.OnHeaderChanged(columnIndex, NameImportMode.Ignore);
            }

            switch (selectedMode)
            {
                case NameImportMode.Ignore:
                    if (this.importData.ForenameColumn == columnIndex)
                    {
                        this.importData.ForenameColumn = -1;
                    }

                    if (this.importData.SurnameColumn == columnIndex)
                    {
                        this.importData.SurnameColumn = -1;
                    }

                    if (this.importData.UniqueIdColumn == columnIndex)
                    {
                        this.importData.UniqueIdColumn = -1;
                    }
                    break;

                case NameImportMode.Forename:
                    // Reset the header for the column that was previously set.
                    if (this.importData.ForenameColumn != columnIndex && this.importData.ForenameColumn != -1)
                    {
                        this.comboBoxes[this.importData.ForenameColumn].SelectedIndex = (int)NameImportMode.Ignore;
                    }

                    this.importData.ForenameColumn = columnIndex;
                    break;

                case NameImportMode.Surname:
                    // Reset the header for the column that was previously set.
                    if (this.importData.SurnameColumn != columnIndex && this.importData.SurnameColumn != -1)
                    {
                        this.comboBoxes[this.importData.SurnameColumn].SelectedIndex = (int)NameImportMode.Ignore;
                    }

                    this.importData.SurnameColumn = columnIndex;
                    break;

                case NameImportMode.UniqueId:
                    // Reset the header for the column that was previously set.
                    if (this.importData.UniqueIdColumn != columnIndex && this.importData.UniqueIdColumn != -1)
                    {
                        this.comboBoxes[this.importData.UniqueIdColumn].SelectedIndex = (int)NameImportMode.Ignore;
                    }

                    this.importData.UniqueIdColumn = columnIndex;
                    break;
            }
        }
    }
}
