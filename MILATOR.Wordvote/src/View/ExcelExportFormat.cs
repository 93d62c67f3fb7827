/*
 * Builds an Excel workbook through Office interop from quiz results: either one sheet for a single
 * question, or a summary sheet plus one sheet per question. The Export methods start a hidden
 * Excel instance, create the workbook, and hand each sheet in turn to the sheet builders by
 * pointing the shared currentWorksheet field at it; every cell and row helper writes to whichever
 * sheet that field holds. Each sheet has a header band, statistics in rows 3 to 10, column headers
 * in row 12 and one row per participant from row 13, at 13 plus the participant's order number, so
 * a participant sits on the same row in every sheet. Summary formulas reach into the question
 * sheets by their Q names, so question sheets are named and filled before the summary. Excel is
 * shown at the end, or after an error, and the references are then dropped without closing it.
 */
namespace MILATOR.Wordvote.View {
    /// <summary>
    /// Reports itself as a detailed Excel export that accepts both single items and whole quizzes;
    /// Format, Mode and the two capability flags are constants.
    /// </summary>
    internal class ExcelExportFormat : ExportFormat {
        /// <summary>
        /// Excel instance for the running export; it is set only while an Export call runs and is
        /// cleared in that call's finally block.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application application;
        private Microsoft.Office.Interop.Excel.Workbook workbook;
        /// <summary>
        /// Target of SetCell, SetRow, GetRow and GetColumn(string); it must point at the right
        /// sheet before a sheet builder runs.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Worksheet currentWorksheet;
        /// <summary>
        /// Sheet width used by SetRow to size full-row ranges. Each sheet builder sets it for its
        /// own layout before its first SetRow call, otherwise the previous sheet's width would
        /// apply.
        /// </summary>
        private int columnCount;

        public override ExportFormatEnum Format {
            get {
                return ExportFormatEnum.Excel;
            }
        }

        public override ExportModeEnum Mode {
            get {
                return ExportModeEnum.Detailed;
            }
        }

        public override bool CanExportItem {
            get {
                return true;
            }
        }

        public override bool CanExportQuiz {
            get {
                return true;
            }
        }

        /// <summary>
        /// Selects the sheet by its 1-based workbook index, names it Q plus the question number so
        /// that summary formulas such as 'Q2'!B6 can find it, and fills it. sheetIndex and
        /// sheetCount only feed the sheet's "x of y" caption.
        /// </summary>
        private void ExportItem(MILATOR.Wordvote.Logic.Item item, int questionIndex, int sheetIndex, int sheetCount) {
            currentWorksheet = workbook.Sheets[sheetIndex];
            currentWorksheet.Name = "Q" + questionIndex.ToString();
            CreateQuestionSheet(item, questionIndex, sheetIndex, sheetCount);
        }

        /// <summary>
        /// Exports one question to the first sheet of a new workbook. Progress has two steps: one
        /// once the workbook exists and one once Excel is shown. Any exception ends in ErrorPrompt
        /// with whatever was built left on screen, and the finally block drops the references in
        /// every case, so the next export starts from empty fields.
        /// </summary>
        public override void Export(MILATOR.Wordvote.Logic.Item item, int questionIndex) {
            try {
                try {
                    StartProgress(MILATOR.Wordvote.Properties.Resources.ProgressStartingExcel, 2);
                    // Runs before any sheet is built, because player rows below are placed at 13
                    // plus each player's ExportOrder.
                    MILATOR.Wordvote.Application.WordvoteApp.TheRegister.EnsureContinuousExportOrder();
                    application = new Microsoft.Office.Interop.Excel.Application();
                    // Kept hidden while the cells are written and shown only at the end.
                    application.Visible = false;
                    // Missing.Value asks for a workbook from the default template.
                    workbook = application.Workbooks.Add(System.Reflection.Missing.Value);
                    ProgressPosition += 1;
                    ProgressText = MILATOR.Wordvote.Properties.Resources.ProgressCreatingSingleSheet;
                    // The only sheet is index 1, so its caption reads 1 of 1.
                    ExportItem(item, questionIndex, 1, 1);
                    application.Visible = true;
                    ProgressPosition += 1;
                    ProgressText = MILATOR.Wordvote.Properties.Resources.ProgressLaunchingExcel;
                } catch (System.Exception) {
                    ErrorPrompt();
                    // Excel is shown even on failure, which leaves the partly built workbook with
                    // the user instead of an invisible instance.
                    if (application != null) {
                        application.Visible = true;
                    }
                }
            } finally {
                // Only the managed references are cleared; Excel itself is not quit here and keeps
                // running with the workbook.
                currentWorksheet = null;
                workbook = null;
                application = null;
            }
        }

        /// <summary>
        /// Builds sheet 1 as the summary and sheets 2 onwards as one sheet per item. Progress
        /// counts Items.Count + 2 steps: workbook creation, one per item, and one for the summary
        /// and launch. Example: 3 items give sheetCount 4, question sheets 2 to 4 named Q1 to Q3
        /// with captions 2 of 4 to 4 of 4, and the summary on sheet 1.
        /// </summary>
        public override void Export(MILATOR.Wordvote.Logic.QuizGroup quiz) {
            try {
                try {
                    StartProgress(MILATOR.Wordvote.Properties.Resources.ProgressStartingExcel, quiz.Items.Count + 2);
                    MILATOR.Wordvote.Application.WordvoteApp.TheRegister.EnsureContinuousExportOrder();
                    application = new Microsoft.Office.Interop.Excel.Application();
                    application.Visible = false;
                    workbook = application.Workbooks.Add(System.Reflection.Missing.Value);
                    ProgressPosition += 1;
                    int sheetCount = quiz.Items.Count + 1;
                    // Adds sheets only while the workbook has fewer than sheetCount; a default
                    // workbook that already holds more keeps its extra sheets.
                    for (int sheetNumber = 1; sheetNumber <= sheetCount; sheetNumber++) {
                        if (workbook.Sheets.Count < sheetNumber) {
                            workbook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        }
                    }
                    // Question sheets start at index 2 because index 1 is kept for the summary.
                    // questionIndex is sheetIndex - 1, so the names Q1, Q2 and onwards follow the
                    // Items order that the summary formulas assume.
                    int sheetIndex = 2;
                    foreach (MILATOR.Wordvote.Logic.Item item in quiz.Items) {
                        int questionIndex = sheetIndex - 1;
                        ProgressText = string.Format(MILATOR.Wordvote.Properties.Resources.ProgressCreatingSheet, questionIndex, quiz.Items.Count);
                        ExportItem(item, questionIndex, sheetIndex, sheetCount);
                        sheetIndex++;
                        ProgressPosition += 1;
                    }
                    ProgressText = MILATOR.Wordvote.Properties.Resources.ProgressCreatingSummary;
                    // The summary is written last, after every Q sheet has its name, because its
                    // formulas refer to those names.
                    currentWorksheet = workbook.Sheets[1];
                    CreateSummarySheet(quiz);
                    application.Visible = true;
                    ProgressPosition += 1;
                    ProgressText = MILATOR.Wordvote.Properties.Resources.ProgressLaunchingExcel;
                } catch (System.Exception) {
                    // Unlike the single-item path, Excel is shown before the error prompt appears.
                    if (application != null) {
                        application.Visible = true;
                    }
                    ErrorPrompt();
                }
            } finally {
                currentWorksheet = null;
                workbook = null;
                application = null;
            }
        }

        /// <summary>
        /// Turns a 1-based column number into a column letter name and returns that whole column.
        /// Offsets 0 to 25 map to a single letter counted from A. Larger offsets split into offset
        /// / 26 - 1 for the first letter and offset % 26 for the second. Example: column 28 gives
        /// offset 27, which splits into 0 and 1 and names column AB; column 5 gives offset 4,
        /// naming E. The split covers one- and two-letter names only.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range GetColumn(int columnIndex) {
            int offset = columnIndex - 1;
            if (offset > 25) {
                return GetColumn(Shift('A', offset / 26 - 1) + Shift('A', offset % 26));
            }
            return GetColumn(Shift('A', offset));
        }

        private Microsoft.Office.Interop.Excel.Range GetRow(int rowIndex, int width) {
            // Range from column A to the column width places past A on one row, so it spans width
            // + 1 columns. With width set to columnCount, it reaches the trailing panel column
            // that the builders fill at 1 + columnCount.
            return currentWorksheet.Range["A" + rowIndex.ToString() + ":" + Shift('A', width) + rowIndex.ToString()];
        }

        private Microsoft.Office.Interop.Excel.Range GetColumn(string columnName) {
            // Whole-column range such as E:E on the current sheet; only column widths are set
            // through it.
            return currentWorksheet.Range[columnName + ":" + columnName];
        }

        /// <summary>
        /// Writes a value, number format, alignment and colour scheme to one cell. Each of the four
        /// steps has its own try block that swallows exceptions, so a failure in one, such as a
        /// rejected formula, does not stop the others. A null value leaves the cell's content
        /// untouched while the style still applies, which the builders use for blank panel filler
        /// cells. Formulas must pass avoidEquationFormat as false, or they would be stored as text.
        /// </summary>
        private void SetCell(int rowIndex, int columnIndex, string value, bool avoidEquationFormat = true, ExportStylesEnum style = ExportStylesEnum.None, bool rightAlign = false, string format = null) {
            try {
                if (value != null) {
                    if (avoidEquationFormat) {
                        value = AvoidEquationFormat(value);
                    }
                    currentWorksheet.Cells[rowIndex, columnIndex].Value = value;
                }
            } catch (System.Exception) {
            }
            try {
                if (format != null) {
                    // format is an Excel number format string, as in 0.0% for the percentage rows.
                    currentWorksheet.Cells[rowIndex, columnIndex].NumberFormat = format;
                }
            } catch (System.Exception) {
            }
            try {
                if (rightAlign) {
                    currentWorksheet.Cells[rowIndex, columnIndex].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                }
            } catch (System.Exception) {
            }
            try {
                // None, and any style not listed, leaves the colours as they are, so the cell
                // keeps colours from an earlier SetRow.
                switch (style) {
                case ExportStylesEnum.SubTitle:
                    currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.SubTitle;
                    currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.HeaderBack;
                    break;
                case ExportStylesEnum.DullTitle:
                    currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.DullTitle;
                    currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.HeaderBack;
                    break;
                case ExportStylesEnum.MainTitle:
                    currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.MainTitle;
                    currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.HeaderBack;
                    break;
                case ExportStylesEnum.Header:
                    currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.HeaderFore;
                    currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.HeaderBack;
                    break;
                case ExportStylesEnum.Panel:
                    currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.PanelFore;
                    currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.PanelBack;
                    break;
                case ExportStylesEnum.Data:
                    // Data cells alternate background by row parity: even rows use DataBack1 and
                    // odd rows DataBack2, with the same font colour in both.
                    if (rowIndex % 2 == 0) {
                        currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.DataFore1;
                        currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.DataBack1;
                    } else {
                        currentWorksheet.Cells[rowIndex, columnIndex].Font.Color = ExportColoursEnum.DataFore1;
                        currentWorksheet.Cells[rowIndex, columnIndex].Interior.Color = ExportColoursEnum.DataBack2;
                    }
                    break;
                }
            } catch (System.Exception) {
            }
        }

        /// <summary>
        /// Colours the full row band from A to the trailing column, sized from columnCount, so
        /// columnCount must already hold the current sheet's width. Only Header, Panel and Data
        /// change anything; every other style, including the default None, returns without touching
        /// the row.
        /// </summary>
        private void SetRow(int rowIndex, ExportStylesEnum style = ExportStylesEnum.None) {
            Microsoft.Office.Interop.Excel.Range row = GetRow(rowIndex, columnCount);
            switch (style) {
            default:
                return;
            case ExportStylesEnum.Header:
                row.Font.Color = ExportColoursEnum.HeaderFore;
                row.Interior.Color = ExportColoursEnum.HeaderBack;
                return;
            case ExportStylesEnum.Panel:
                row.Font.Color = ExportColoursEnum.PanelFore;
                row.Interior.Color = ExportColoursEnum.PanelBack;
                return;
            case ExportStylesEnum.Data:
                // Same parity rule as SetCell's Data case, so a row painted here matches cells
                // styled Data on that row.
                if (rowIndex % 2 == 0) {
                    row.Font.Color = ExportColoursEnum.DataFore1;
                    row.Interior.Color = ExportColoursEnum.DataBack1;
                    return;
                }
                row.Font.Color = ExportColoursEnum.DataFore1;
                row.Interior.Color = ExportColoursEnum.DataBack2;
                return;
            }
        }

        private void SetStandardColumnWidths(int itemCount) {
            GetColumn("A").ColumnWidth = 24;
            GetColumn("B").ColumnWidth = 18;
            GetColumn("C").ColumnWidth = 18;
            GetColumn("D").ColumnWidth = 6;
            for (int index = 0; index < itemCount; index++) {
                GetColumn(5 + index).ColumnWidth = 10;
            }
            GetColumn(5 + itemCount).ColumnWidth = 4;
        }

        /// <summary>
        /// Keeps user text from being read as a formula. Null, empty or whitespace-only text
        /// becomes an empty string, and text starting with = gets a leading apostrophe, which Excel
        /// treats as a hidden text prefix. Example: =A1 becomes '=A1 and shows as =A1. All other
        /// text passes through unchanged, including strings the builders already prefix with an
        /// apostrophe.
        /// </summary>
        private string AvoidEquationFormat(string cellText) {
            if (string.IsNullOrWhiteSpace(cellText)) {
                return string.Empty;
            }
            if (cellText[0] == '=') {
                return "'" + cellText;
            }
            return cellText;
        }

        /// <summary>
        /// Lays out the summary on the current sheet with one column per item from E. Rows 6 to 10
        /// of each item column are formulas that copy cells B6 to B10 of the matching Q sheet, and
        /// column B of those rows totals or averages the item columns. Rows from 13 list each
        /// participant with a marks formula that adds column D of every Q sheet on the same row.
        /// </summary>
        private void CreateSummarySheet(MILATOR.Wordvote.Logic.QuizGroup quiz) {
            int itemCount = quiz.Items.Count;
            // Four fixed columns plus one per item; SetRow and the trailing panel cells use this
            // width. Example: 3 items give 7, so rows span A to H.
            columnCount = 4 + itemCount;
            currentWorksheet.Name = MILATOR.Wordvote.Properties.Resources.ExportChoiceSummary;
            SetStandardColumnWidths(itemCount);
            // The header band covers row 1 across the full width before the individual title cells
            // are coloured.
            SetRow(1, ExportStylesEnum.Header);
            // The sheet name, set just above, doubles as the title text.
            SetCell(1, 1, currentWorksheet.Name, true, ExportStylesEnum.MainTitle, false, null);
            // The leading apostrophe stores the caption as text; the summary is always sheet 1 of
            // itemCount + 1.
            SetCell(1, 2, "'" + string.Format(MILATOR.Wordvote.Properties.Resources.ExportSheet, 1, itemCount + 1), true, ExportStylesEnum.None, false, null);
            SetCell(1, 5, MILATOR.Wordvote.Properties.Resources.ExportWatermark, true, ExportStylesEnum.DullTitle, false, null);
            // Row 2 is a panel-coloured spacer.
            SetRow(2, ExportStylesEnum.Panel);
            SetCell(3, 1, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 2, MILATOR.Wordvote.Properties.Resources.ExportTotal, true, ExportStylesEnum.Header, false, null);
            SetCell(3, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 4, null, true, ExportStylesEnum.Panel, false, null);
            for (int index = 0; index < itemCount; index++) {
                // Column headers use only the first character of the ExportQuestion resource,
                // followed by the item number.
                SetCell(3, 5 + index, MILATOR.Wordvote.Properties.Resources.ExportQuestion[0] + (index + 1).ToString(), true, ExportStylesEnum.Header, false, null);
            }
            SetCell(3, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(4, 1, MILATOR.Wordvote.Properties.Resources.ExportTitle, true, ExportStylesEnum.Panel, true, null);
            SetCell(4, 2, MILATOR.Wordvote.Application.WordvoteApp.TheApplication.CurrentFileTitle, true, ExportStylesEnum.Data, false, null);
            SetCell(4, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(4, 4, MILATOR.Wordvote.Properties.Resources.ExportQuestion, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(4, 5 + index, quiz.Items[index].Question, true, ExportStylesEnum.Data, false, null);
            }
            SetCell(4, 5 + itemCount, "' ", true, ExportStylesEnum.Panel, false, null);
            SetCell(5, 1, MILATOR.Wordvote.Properties.Resources.ExportDate, true, ExportStylesEnum.Panel, true, null);
            // Start time and date of the game in short formats, time first.
            SetCell(5, 2, MILATOR.Wordvote.Application.WordvoteApp.TheFactory.TheGame.DateStarted.ToShortTimeString() + " " + MILATOR.Wordvote.Application.WordvoteApp.TheFactory.TheGame.DateStarted.ToShortDateString(), true, ExportStylesEnum.Data, false, null);
            SetCell(5, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(5, 4, MILATOR.Wordvote.Properties.Resources.ExportSlide, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                MILATOR.Wordvote.Logic.Item item = quiz.Items[index];
                string slide;
                // Null entries and items without a PowerPoint attachment show n/a instead of a
                // slide number.
                if (item != null && item.PowerPointAttachment != null) {
                    slide = item.PowerPointAttachment.SlideIndex.ToString();
                } else {
                    slide = "n/a";
                }
                SetCell(5, 5 + index, slide, true, ExportStylesEnum.Data, false, null);
            }
            SetCell(5, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(6, 1, MILATOR.Wordvote.Properties.Resources.ExportParticipants, true, ExportStylesEnum.Panel, true, null);
            SetCell(6, 2, MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players.Count.ToString(), true, ExportStylesEnum.Data, false, null);
            SetCell(6, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(6, 4, MILATOR.Wordvote.Properties.Resources.ExportResponseCount, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                // Pulls each question sheet's B6, its response count. The Q name must match the
                // name given in ExportItem, which relies on item k being on sheet Qk.
                SetCell(6, 5 + index, "='Q" + (index + 1).ToString() + "'!B6", false, ExportStylesEnum.Data, false, null);
            }
            SetCell(6, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(7, 1, MILATOR.Wordvote.Properties.Resources.ExportMaximumMark, true, ExportStylesEnum.Panel, true, null);
            // Shift('D', itemCount) names the last item column, because items start at E. Example:
            // 3 items give =SUM(E7:G7).
            SetCell(7, 2, "=SUM(E7:" + Shift('D', itemCount) + "7)", false, ExportStylesEnum.Data, false, null);
            SetCell(7, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(7, 4, MILATOR.Wordvote.Properties.Resources.ExportMaximumMark, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(7, 5 + index, "='Q" + (index + 1).ToString() + "'!B7", false, ExportStylesEnum.Data, false, null);
            }
            SetCell(7, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(8, 1, MILATOR.Wordvote.Properties.Resources.ExportMarks, true, ExportStylesEnum.Panel, true, null);
            SetCell(8, 2, "=SUM(E8:" + Shift('D', itemCount) + "8)", false, ExportStylesEnum.Data, false, null);
            SetCell(8, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(8, 4, MILATOR.Wordvote.Properties.Resources.ExportMarks, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(8, 5 + index, "='Q" + (index + 1).ToString() + "'!B8", false, ExportStylesEnum.Data, false, null);
            }
            SetCell(8, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(9, 1, MILATOR.Wordvote.Properties.Resources.ExportPercentageCorrect, true, ExportStylesEnum.Panel, true, null);
            // Overall percentage correct: total marks divided by maximum mark times the
            // participant count in B6, or an empty string when that product is zero. Example: B7 =
            // 10, B6 = 20 and B8 = 150 give 150 / 200 = 75.0%.
            SetCell(9, 2, "=IF((B7*B6)>0,B8/(B7*B6),\"\")", false, ExportStylesEnum.Data, false, "0.0%");
            SetCell(9, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(9, 4, MILATOR.Wordvote.Properties.Resources.ExportPercentageCorrect, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(9, 5 + index, "='Q" + (index + 1).ToString() + "'!B9", false, ExportStylesEnum.Data, false, "0.0%");
            }
            SetCell(9, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(10, 1, MILATOR.Wordvote.Properties.Resources.ExportPercentageNoAnswer, true, ExportStylesEnum.Panel, true, null);
            // Plain average of the per-question no-answer percentages, with no weighting by
            // response count.
            SetCell(10, 2, "=AVERAGE(E10:" + Shift('D', itemCount) + "10)", false, ExportStylesEnum.Data, false, "0.0%");
            SetCell(10, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(10, 4, MILATOR.Wordvote.Properties.Resources.ExportPercentageNoAnswer, true, ExportStylesEnum.Panel, true, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(10, 5 + index, "='Q" + (index + 1).ToString() + "'!B10", false, ExportStylesEnum.Data, false, "0.0%");
            }
            SetCell(10, 5 + itemCount, null, true, ExportStylesEnum.Panel, false, null);
            // Row 11 spacer and row 12 header band match the question sheet layout, so participant
            // rows start at 13 on every sheet.
            SetRow(11, ExportStylesEnum.Panel);
            SetRow(12, ExportStylesEnum.Header);
            SetCell(12, 1, MILATOR.Wordvote.Properties.Resources.ExportForename, true, ExportStylesEnum.None, false, null);
            SetCell(12, 2, MILATOR.Wordvote.Properties.Resources.ExportSurname, true, ExportStylesEnum.None, false, null);
            SetCell(12, 3, MILATOR.Wordvote.Properties.Resources.ExportId, true, ExportStylesEnum.None, false, null);
            SetCell(12, 4, MILATOR.Wordvote.Properties.Resources.ExportMarks, true, ExportStylesEnum.None, false, null);
            for (int index = 0; index < itemCount; index++) {
                SetCell(12, 5 + index, MILATOR.Wordvote.Properties.Resources.ExportQuestion[0] + (index + 1).ToString(), true, ExportStylesEnum.None, false, null);
            }
            // Identities are written first, placed by ImportOrder. Players follow, placed by
            // ExportOrder, so on a shared row the player's values are written last. The lock only
            // keeps out other code that locks the same collection while it is enumerated.
            lock (MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Identities) {
                foreach (MILATOR.Wordvote.Logic.Registers.Identity identity in MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Identities) {
                    int row = 13 + identity.ImportOrder;
                    SetRow(row, ExportStylesEnum.Data);
                    SetCell(row, 1, identity.Forename, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 2, identity.Surname, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 3, identity.UniqueId, true, ExportStylesEnum.None, false, null);
                }
            }
            lock (MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players) {
                foreach (MILATOR.Wordvote.Logic.WordVotePlayer player in MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players) {
                    int row = 13 + player.ExportOrder;
                    SetRow(row, ExportStylesEnum.Data);
                    SetCell(row, 1, player.Forename, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 2, player.Surname, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 3, player.UniqueId, true, ExportStylesEnum.None, false, null);
                    // Builds =Q1!D<row>+Q2!D<row> and so on, which assumes each player sits on the
                    // same row in every question sheet. Example: row 15 with 2 items gives
                    // =Q1!D15+Q2!D15.
                    string marksFormula = "=";
                    for (int index = 0; index < itemCount; index++) {
                        MILATOR.Wordvote.Logic.Item item = quiz.Items[index];
                        MILATOR.Wordvote.Logic.Record record = MILATOR.Wordvote.Application.WordvoteApp.TheFactory.TheGame.FindRecord(player, item);
                        // Each item column shows the player's record as text, or stays empty when
                        // FindRecord returns null.
                        SetCell(row, 5 + index, record == null ? string.Empty : record.ToString(), true, ExportStylesEnum.None, false, null);
                        if (index > 0) {
                            marksFormula += "+";
                        }
                        marksFormula = marksFormula + "Q" + (index + 1).ToString() + "!D" + row.ToString();
                    }
                    // Written after the loop, once the formula is complete; it goes to the Marks
                    // column D.
                    SetCell(row, 4, marksFormula, false, ExportStylesEnum.None, false, null);
                }
            }
        }

        private void CreateQuestionSheet(MILATOR.Wordvote.Logic.Item item, int questionIndex, int sheetIndex, int sheetCount) {
            // The chart is added before any cell is written. It is bound to label row 4 and count
            // row 5 of the choice columns, so it shows the values once they are filled.
            if (item.IsExcelGraphable) {
                // The anchor column sits ChoiceCount places past H, to the right of the choice
                // columns. Only its Left position is used, and the chart is 300 by 300 points at
                // the top of the sheet.
                Microsoft.Office.Interop.Excel.Range anchor = currentWorksheet.Range[Shift('H', item.ChoiceCount) + "1"];
                Microsoft.Office.Interop.Excel.ChartObjects chartObjects = currentWorksheet.ChartObjects(System.Reflection.Missing.Value);
                Microsoft.Office.Interop.Excel.ChartObject chartObject = chartObjects.Add(anchor.Left, 0, 300, 300);
                Microsoft.Office.Interop.Excel.Chart chart = chartObject.Chart;
                // The source runs from G4 to the last choice column in row 5, leaving out the
                // no-answer column F and any bonus column. Example: 3 choices give G4:I5.
                Microsoft.Office.Interop.Excel.Range source = currentWorksheet.Range["G4:" + Shift('F', item.ChoiceCount) + "5"];
                // Plotted by rows with one row of category labels and no series labels, so row 4
                // names the bars and row 5 gives their heights; no legend is shown.
                chart.ChartWizard(source, Microsoft.Office.Interop.Excel.XlChartType.xlColumnClustered, System.Type.Missing, Microsoft.Office.Interop.Excel.XlRowCol.xlRows, 1, 0, false, item.Question, MILATOR.Wordvote.Properties.Resources.ExportAnswer, MILATOR.Wordvote.Properties.Resources.ExportResponseCount, System.Type.Missing);
                Microsoft.Office.Interop.Excel.Axis valueAxis = chart.Axes(Microsoft.Office.Interop.Excel.XlAxisType.xlValue, Microsoft.Office.Interop.Excel.XlAxisGroup.xlPrimary);
                // The value axis starts at zero with a minor step of one, to fit whole response
                // counts.
                valueAxis.MinorUnit = 1d;
                valueAxis.MinimumScale = 0d;
                valueAxis.HasMajorGridlines = false;
                valueAxis.HasMinorGridlines = false;
            }
            // A bonus column widens the sheet by one. The count passed on covers columns E to the
            // last data column, so the narrow column lands on 1 + columnCount.
            if (item.IsBonusColumn) {
                columnCount = item.ChoiceCount + 7;
                SetStandardColumnWidths(item.ChoiceCount + 3);
            } else {
                columnCount = item.ChoiceCount + 6;
                SetStandardColumnWidths(item.ChoiceCount + 2);
            }
            SetRow(1, ExportStylesEnum.Header);
            SetCell(1, 1, item.QuestionTitle, true, ExportStylesEnum.SubTitle, false, null);
            // Caption reads sheetIndex of sheetCount, stored as text through the apostrophe.
            SetCell(1, 2, "'" + string.Format(MILATOR.Wordvote.Properties.Resources.ExportSheet, sheetIndex, sheetCount), true, ExportStylesEnum.None, false, null);
            SetCell(1, 6, MILATOR.Wordvote.Properties.Resources.ExportWatermark, true, ExportStylesEnum.DullTitle, false, null);
            SetRow(2, ExportStylesEnum.Panel);
            SetCell(3, 1, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 2, MILATOR.Wordvote.Properties.Resources.ExportChoiceSummary, true, ExportStylesEnum.Header, false, null);
            SetCell(3, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 4, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 5, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(3, 6, MILATOR.Wordvote.Properties.Resources.ExportNoAnswerAbbreviated, true, ExportStylesEnum.Header, false, null);
            for (int choice = 0; choice < item.ChoiceCount; choice++) {
                SetCell(3, 7 + choice, item.GetAnswerShortLabel(choice), true, ExportStylesEnum.Header, false, null);
            }
            if (item.IsBonusColumn) {
                SetCell(3, 7 + item.ChoiceCount, item.GetBonusShortLabel(), true, ExportStylesEnum.Header, false, null);
            }
            // Trailing panel cell closes the band on this row; rows 4 to 6 do the same.
            SetCell(3, 1 + columnCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(4, 1, MILATOR.Wordvote.Properties.Resources.ExportQuestion, true, ExportStylesEnum.Panel, true, null);
            SetCell(4, 2, item.Question, true, ExportStylesEnum.Data, false, null);
            SetCell(4, 3, "' ", true, ExportStylesEnum.Panel, false, null);
            SetCell(4, 4, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(4, 5, MILATOR.Wordvote.Properties.Resources.ExportTitle, true, ExportStylesEnum.Panel, true, null);
            SetCell(4, 6, null, true, ExportStylesEnum.Data, false, null);
            for (int choice = 0; choice < item.ChoiceCount; choice++) {
                SetCell(4, 7 + choice, item.GetAnswerLabel(choice), true, ExportStylesEnum.Data, false, null);
            }
            if (item.IsBonusColumn) {
                SetCell(4, 7 + item.ChoiceCount, item.GetBonusLabel(), true, ExportStylesEnum.Data, false, null);
            }
            SetCell(4, 1 + columnCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(5, 1, MILATOR.Wordvote.Properties.Resources.ExportParticipants, true, ExportStylesEnum.Panel, true, null);
            SetCell(5, 2, MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players.Count.ToString(), true, ExportStylesEnum.Data, false, null);
            SetCell(5, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(5, 4, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(5, 5, MILATOR.Wordvote.Properties.Resources.ExportResponseCount, true, ExportStylesEnum.Panel, true, null);
            // Index 0 is the no-answer column F, counted as positive numbers. Indexes 1 to
            // ChoiceCount are the choice columns, counted by ResponseDetailMode. Shift('F',
            // column) names the same column as index 6 + column. Number counts cells above zero,
            // Text counts non-empty cells, and Match counts cells equal to that column's row-4
            // label. Only rows 13 to 263 are counted. Example: choice 1 in Number mode puts
            // =COUNTIF(G13:G263,">0") in G5.
            for (int column = 0; column <= item.ChoiceCount; column++) {
                MILATOR.Wordvote.Logic.SumModeEnum mode;
                if (column == 0) {
                    mode = MILATOR.Wordvote.Logic.SumModeEnum.Number;
                } else {
                    mode = item.ResponseDetailMode;
                }
                switch (mode) {
                case MILATOR.Wordvote.Logic.SumModeEnum.Number:
                    SetCell(5, 6 + column, "=COUNTIF(" + Shift('F', column) + "13:" + Shift('F', column) + "263,\">0\")", false, ExportStylesEnum.Data, false, null);
                    break;
                case MILATOR.Wordvote.Logic.SumModeEnum.Text:
                    SetCell(5, 6 + column, "=COUNTIF(" + Shift('F', column) + "13:" + Shift('F', column) + "263,\"<>\")", false, ExportStylesEnum.Data, false, null);
                    break;
                case MILATOR.Wordvote.Logic.SumModeEnum.Match:
                    SetCell(5, 6 + column, "=COUNTIF(" + Shift('F', column) + "13:" + Shift('F', column) + "263," + Shift('F', column) + "4)", false, ExportStylesEnum.Data, false, null);
                    break;
                }
            }
            // The bonus column is always counted as positive numbers, whatever the response mode.
            if (item.IsBonusColumn) {
                int bonusColumn = item.ChoiceCount + 1;
                SetCell(5, 6 + bonusColumn, "=COUNTIF(" + Shift('F', bonusColumn) + "13:" + Shift('F', bonusColumn) + "263,\">0\")", false, ExportStylesEnum.Data, false, null);
            }
            SetCell(5, 1 + columnCount, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(6, 1, MILATOR.Wordvote.Properties.Resources.ExportResponseCount, true, ExportStylesEnum.Panel, true, null);
            // The response count adds only the choice counts, leaving out F5 and the bonus count.
            SetCell(6, 2, "=SUM(G5:" + Shift('F', item.ChoiceCount) + "5)", false, ExportStylesEnum.Data, false, null);
            SetCell(6, 3, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(6, 4, null, true, ExportStylesEnum.Panel, false, null);
            SetCell(6, 5, MILATOR.Wordvote.Properties.Resources.ExportMarkScheme, true, ExportStylesEnum.Panel, true, null);
            // No answer scores zero, and this 0 in F6 keeps the players' F term at zero.
            SetCell(6, 6, "0", true, ExportStylesEnum.Data, false, null);
            for (int choice = 0; choice < item.ChoiceCount; choice++) {
                SetCell(6, 7 + choice, item.GetMarkScheme(choice).ToString(), true, ExportStylesEnum.Data, false, null);
            }
            if (item.IsBonusColumn) {
                SetCell(6, 7 + item.ChoiceCount, item.GetBonusMarks().ToString(), true, ExportStylesEnum.Data, false, null);
            }
            SetCell(6, 1 + columnCount, null, true, ExportStylesEnum.Panel, false, null);
            SetRow(7, ExportStylesEnum.Panel);
            SetCell(7, 1, MILATOR.Wordvote.Properties.Resources.ExportMaximumMark, true, ExportStylesEnum.None, true, null);
            // Maximum mark: with one markable choice, the largest entry in mark scheme row 6,
            // bonus included; with every choice markable, the larger of F6 and the sum of all
            // choice and bonus marks; otherwise the literal 0. Example: 4 choices worth 1 each,
            // all markable, give =MAX(F6,SUM(G6:J6)), which is 4.
            string maximumMark = "0";
            int lastMarkColumn = item.ChoiceCount;
            if (item.IsBonusColumn) {
                lastMarkColumn++;
            }
            if (item.MarkableChoiceCount == 1) {
                maximumMark = "=MAX(F6:" + Shift('F', lastMarkColumn) + "6)";
            } else if (item.MarkableChoiceCount == item.ChoiceCount) {
                maximumMark = "=MAX(F6,SUM(G6:" + Shift('F', lastMarkColumn) + "6))";
            }
            SetCell(7, 2, maximumMark, false, ExportStylesEnum.Data, false, null);
            SetRow(8, ExportStylesEnum.Panel);
            SetCell(8, 1, MILATOR.Wordvote.Properties.Resources.ExportMarks, true, ExportStylesEnum.None, true, null);
            // Total marks add the participant rows' D column over the same fixed range the counts
            // use.
            SetCell(8, 2, "=SUM(D13:D263)", false, ExportStylesEnum.Data, false, null);
            SetRow(9, ExportStylesEnum.Panel);
            SetCell(9, 1, MILATOR.Wordvote.Properties.Resources.ExportPercentageCorrect, true, ExportStylesEnum.None, true, null);
            // Percentage correct uses the participant count in B5, not the response count in B6,
            // and stays empty when the maximum mark or the participant count is zero.
            SetCell(9, 2, "=IF((B7*B5)>0,B8/(B7*B5),\"\")", false, ExportStylesEnum.Data, false, "0.0%");
            SetRow(10, ExportStylesEnum.Panel);
            SetCell(10, 1, MILATOR.Wordvote.Properties.Resources.ExportPercentageNoAnswer, true, ExportStylesEnum.None, true, null);
            // Share of participants counted in the no-answer column.
            SetCell(10, 2, "=F5/B5", false, ExportStylesEnum.Data, false, "0.0%");
            SetRow(11, ExportStylesEnum.Panel);
            SetRow(12, ExportStylesEnum.Header);
            SetCell(12, 1, MILATOR.Wordvote.Properties.Resources.ExportForename, true, ExportStylesEnum.None, false, null);
            SetCell(12, 2, MILATOR.Wordvote.Properties.Resources.ExportSurname, true, ExportStylesEnum.None, false, null);
            SetCell(12, 3, MILATOR.Wordvote.Properties.Resources.ExportId, true, ExportStylesEnum.None, false, null);
            SetCell(12, 4, MILATOR.Wordvote.Properties.Resources.ExportMarks, true, ExportStylesEnum.None, false, null);
            SetCell(12, 5, MILATOR.Wordvote.Properties.Resources.ExportTime, true, ExportStylesEnum.None, false, null);
            SetCell(12, 6, MILATOR.Wordvote.Properties.Resources.ExportNoAnswerAbbreviated, true, ExportStylesEnum.None, false, null);
            for (int choice = 0; choice < item.ChoiceCount; choice++) {
                SetCell(12, 7 + choice, item.GetAnswerShortLabel(choice), true, ExportStylesEnum.None, false, null);
            }
            if (item.IsBonusColumn) {
                SetCell(12, 7 + item.ChoiceCount, item.GetBonusShortLabel(), true, ExportStylesEnum.Header, false, null);
            }
            // Same two-pass row placement as on the summary, so rows line up across all sheets.
            lock (MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Identities) {
                foreach (MILATOR.Wordvote.Logic.Registers.Identity identity in MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Identities) {
                    int row = 13 + identity.ImportOrder;
                    SetRow(row, ExportStylesEnum.Data);
                    SetCell(row, 1, identity.Forename, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 2, identity.Surname, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 3, identity.UniqueId, true, ExportStylesEnum.None, false, null);
                }
            }
            lock (MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players) {
                foreach (MILATOR.Wordvote.Logic.WordVotePlayer player in MILATOR.Wordvote.Application.WordvoteApp.TheRegister.Players) {
                    int row = 13 + player.ExportOrder;
                    SetRow(row, ExportStylesEnum.Data);
                    SetCell(row, 1, player.Forename, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 2, player.Surname, true, ExportStylesEnum.None, false, null);
                    SetCell(row, 3, player.UniqueId, true, ExportStylesEnum.None, false, null);
                    // Adds each column's value times its mark in row 6, using the same mode per
                    // column as the counts in row 5; $6 keeps the mark scheme row fixed. Example:
                    // row 13 with 2 choices in Number mode and no bonus gives
                    // =F13*F$6+G13*G$6+H13*H$6; in Match mode a choice term becomes (G13=G4)*G$6.
                    string marksFormula = "=";
                    for (int column = 0; column <= item.ChoiceCount; column++) {
                        MILATOR.Wordvote.Logic.SumModeEnum mode;
                        if (column == 0) {
                            mode = MILATOR.Wordvote.Logic.SumModeEnum.Number;
                        } else {
                            mode = item.ResponseDetailMode;
                            // The plus goes before every choice term, so the first term, for
                            // column F, has none.
                            marksFormula += "+";
                        }
                        switch (mode) {
                        case MILATOR.Wordvote.Logic.SumModeEnum.Number:
                            marksFormula = marksFormula + Shift('F', column) + row.ToString() + "*" + Shift('F', column) + "$6";
                            break;
                        case MILATOR.Wordvote.Logic.SumModeEnum.Text:
                            marksFormula = marksFormula + "(" + Shift('F', column) + row.ToString() + "<>\"\")*" + Shift('F', column) + "$6";
                            break;
                        case MILATOR.Wordvote.Logic.SumModeEnum.Match:
                            marksFormula = marksFormula + "(" + Shift('F', column) + row.ToString() + "=" + Shift('F', column) + "4)*" + Shift('F', column) + "$6";
                            break;
                        }
                    }
                    if (item.IsBonusColumn) {
                        int bonusColumn = item.ChoiceCount + 1;
                        // The bonus term multiplies the row's 1 or 0 bonus cell by the bonus marks
                        // in row 6.
                        marksFormula = marksFormula + "+" + Shift('F', bonusColumn) + row.ToString() + "*" + Shift('F', bonusColumn) + "$6";
                    }
                    SetCell(row, 4, marksFormula, false, ExportStylesEnum.None, false, null);
                    // All of this player's records for this item feed the time cell and the
                    // per-column details.
                    MILATOR.Wordvote.Logic.Record[] records = MILATOR.Wordvote.Application.WordvoteApp.TheFactory.TheGame.FindRecords(player, item);
                    SetCell(row, 5, item.GetDelayTimeDetail(records), true, ExportStylesEnum.None, false, null);
                    // Starting at -1 puts GetResponseDetail's first result in column 6, the
                    // no-answer column, and choices 0 onwards in columns 7 onwards.
                    for (int choice = -1; choice < item.ChoiceCount; choice++) {
                        SetCell(row, 7 + choice, item.GetResponseDetail(records, choice), true, ExportStylesEnum.None, false, null);
                    }
                    if (item.IsBonusColumn) {
                        // The bonus cell holds 1 or 0, so the bonus term in the marks formula
                        // multiplies the bonus marks by it.
                        SetCell(row, 7 + item.ChoiceCount, item.IsBonusAwarded(records) ? "1" : "0", true, ExportStylesEnum.None, false, null);
                    }
                }
            }
        }
    }
}
