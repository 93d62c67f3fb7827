// Stand-in for the Excel interop (Microsoft.Office.Interop.Excel): only the members Wordvote calls, shaped as the
// interop's embedded types show them (a coclass behind `new Application ()`, object-typed values as dynamic, a
// Range property that takes an address). Workbooks, sheets and cells live in memory as ClosedXML workbooks;
// Workbooks.Open reads a real .xlsx file, and setting Application.Visible to true saves each open workbook as
// <temp folder>/<workbook name>.xlsx, the way Excel would show it (charts are kept in memory only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignRight = -4152
    }

    public enum XlChartType
    {
        xlColumnClustered = 51
    }

    public enum XlRowCol
    {
        xlRows = 1
    }

    public enum XlAxisType
    {
        xlValue = 2
    }

    public enum XlAxisGroup
    {
        xlPrimary = 1
    }

    /// <summary>An interface with a coclass, as in the interop, so that <c>new Application ()</c> compiles.</summary>
    [ComImport, Guid ("ee550f79-1428-40f6-864f-6ed15a0bfbbc"), CoClass (typeof (ApplicationClass))]
    public interface Application
    {
        bool Visible { set; }
        Workbooks Workbooks { get; }
        void Quit ();
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass ()
        {
            this.Workbooks = new Workbooks ();
        }

        public Workbooks Workbooks { get; private set; }

        /// <summary>Showing Excel saves each open workbook in the temp folder, where it can be looked at.</summary>
        public bool Visible
        {
            set
            {
                if (value)
                {
                    foreach (Workbook workbook in this.Workbooks.Items)
                    {
                        workbook.Book.SaveAs (Path.Combine (Path.GetTempPath (), Path.GetFileNameWithoutExtension (workbook.Name) + ".xlsx"));
                    }
                }
            }
        }

        /// <summary>Closes every workbook without saving.</summary>
        public void Quit ()
        {
            foreach (Workbook workbook in this.Workbooks.Items)
            {
                workbook.Book.Dispose ();
            }

            this.Workbooks.Items.Clear ();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook> ();
        private int created;

        /// <summary>A new workbook named Book1, Book2 … with one sheet, Sheet1.</summary>
        public Workbook Add (object Template)
        {
            this.created++;
            var workbook = new Workbook ("Book" + this.created, new XLWorkbook ());
            workbook.Sheets.Add (Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            this.Items.Add (workbook);
            return workbook;
        }

        /// <summary>Reads an .xlsx file; the other arguments are Excel's options and are not used here.</summary>
        public Workbook Open (string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            var workbook = new Workbook (Path.GetFileName (Filename), new XLWorkbook (Filename));
            this.Items.Add (workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        internal Workbook (string name, XLWorkbook book)
        {
            this.Name = name;
            this.Book = book;
            this.Sheets = new Sheets (book);
        }

        internal string Name { get; private set; }

        internal XLWorkbook Book { get; private set; }

        public Sheets Sheets { get; private set; }
    }

    public class Sheets : IEnumerable
    {
        private readonly XLWorkbook book;
        private readonly List<Worksheet> sheets = new List<Worksheet> ();

        internal Sheets (XLWorkbook book)
        {
            this.book = book;
            foreach (IXLWorksheet sheet in book.Worksheets)
            {
                this.sheets.Add (new Worksheet (sheet));
            }
        }

        public int Count
        {
            get { return this.sheets.Count; }
        }

        /// <summary>One-based, as in Excel.</summary>
        public dynamic this[object Index]
        {
            get { return this.sheets[Convert.ToInt32 (Index) - 1]; }
        }

        /// <summary>Adds one empty sheet, named SheetN, after the last one.</summary>
        public dynamic Add (object Before, object After, object Count, object Type)
        {
            int number = this.sheets.Count + 1;
            while (this.book.Worksheets.Contains ("Sheet" + number))
            {
                number++;
            }

            var sheet = new Worksheet (this.book.Worksheets.Add ("Sheet" + number));
            this.sheets.Add (sheet);
            return sheet;
        }

        public IEnumerator GetEnumerator ()
        {
            return this.sheets.GetEnumerator ();
        }
    }

    public class Worksheet
    {
        private readonly ChartObjects chartObjects = new ChartObjects ();

        internal Worksheet (IXLWorksheet sheet)
        {
            this.Sheet = sheet;
        }

        internal IXLWorksheet Sheet { get; private set; }

        public string Name
        {
            get { return this.Sheet.Name; }
            set { this.Sheet.Name = value; }
        }

        /// <summary>The whole sheet; indexed by address, as in <c>sheet.Range["A1:B2"]</c>.</summary>
        public Range Range
        {
            get { return this.Cells; }
        }

        /// <summary>The whole sheet; indexed by row and column, as in <c>sheet.Cells[1, 2]</c>.</summary>
        public Range Cells
        {
            get { return new Range (this.Sheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber); }
        }

        /// <summary>From the first to the last cell holding anything; A1 on an empty sheet.</summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = this.Sheet.RangeUsed ();
                if (used == null)
                {
                    return new Range (this.Sheet, 1, 1, 1, 1);
                }

                IXLRangeAddress address = used.RangeAddress;
                return new Range (this.Sheet, address.FirstAddress.RowNumber, address.FirstAddress.ColumnNumber, address.LastAddress.RowNumber, address.LastAddress.ColumnNumber);
            }
        }

        /// <summary>The sheet's charts; the argument (an index in Excel) is taken for the call's shape.</summary>
        public dynamic ChartObjects (object Index)
        {
            return this.chartObjects;
        }
    }

    public class Range
    {
        private enum CountEnum
        {
            Cells,
            Rows,
            Columns
        }

        private readonly IXLWorksheet sheet;
        private readonly int top;
        private readonly int left;
        private readonly int bottom;
        private readonly int right;
        private readonly CountEnum counted;

        internal Range (IXLWorksheet sheet, int top, int left, int bottom, int right)
            : this (sheet, top, left, bottom, right, CountEnum.Cells)
        {
        }

        private Range (IXLWorksheet sheet, int top, int left, int bottom, int right, CountEnum counted)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
            this.counted = counted;
        }

        /// <summary>The range at an A1-style address such as "B2", "A1:G1" or "C:C".</summary>
        public Range this[string address]
        {
            get
            {
                IXLRangeAddress found = this.sheet.Range (address).RangeAddress;
                return new Range (this.sheet, found.FirstAddress.RowNumber, found.FirstAddress.ColumnNumber, found.LastAddress.RowNumber, found.LastAddress.ColumnNumber);
            }
        }

        /// <summary>One cell, counted from this range's top left cell, which is [1, 1].</summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = this.top + Convert.ToInt32 (RowIndex) - 1;
                int column = this.left + Convert.ToInt32 (ColumnIndex) - 1;
                return new Range (this.sheet, row, column, row, column);
            }
        }

        public Range Rows
        {
            get { return new Range (this.sheet, this.top, this.left, this.bottom, this.right, CountEnum.Rows); }
        }

        public Range Columns
        {
            get { return new Range (this.sheet, this.top, this.left, this.bottom, this.right, CountEnum.Columns); }
        }

        public int Count
        {
            get
            {
                int rows = this.bottom - this.top + 1;
                int columns = this.right - this.left + 1;
                switch (this.counted)
                {
                    case CountEnum.Rows:
                        return rows;
                    case CountEnum.Columns:
                        return columns;
                    default:
                        return rows * columns;
                }
            }
        }

        /// <summary>
        /// Read as Excel reads typed text: "=…" is a formula, a leading apostrophe keeps the rest as text, a number
        /// in the current culture becomes a number, anything else is text.
        /// </summary>
        public object Value
        {
            set
            {
                string text = Convert.ToString (value, CultureInfo.CurrentCulture);
                double number;
                foreach (IXLCell cell in this.XLRange.Cells (false))
                {
                    if (text.StartsWith ("=", StringComparison.Ordinal))
                    {
                        cell.FormulaA1 = text;
                    }
                    else if (text.StartsWith ("'", StringComparison.Ordinal))
                    {
                        cell.Value = text.Substring (1);
                        cell.Style.IncludeQuotePrefix = true;
                    }
                    else if (double.TryParse (text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                    {
                        cell.Value = number;
                    }
                    else
                    {
                        cell.Value = text;
                    }
                }
            }
        }

        /// <summary>The top left cell as Excel shows it, formatted and with formulas worked out.</summary>
        public dynamic Text
        {
            get { return this.sheet.Cell (this.top, this.left).GetFormattedString (); }
        }

        public object NumberFormat
        {
            set { this.XLRange.Style.NumberFormat.Format = (string)value; }
        }

        public object HorizontalAlignment
        {
            set { this.XLRange.Style.Alignment.Horizontal = (XlHAlign)value == XlHAlign.xlHAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.General; }
        }

        public Font Font
        {
            get { return new Font (this.XLRange.Style); }
        }

        public Interior Interior
        {
            get { return new Interior (this.XLRange.Style); }
        }

        /// <summary>Sets the width, in characters, of every column the range spans.</summary>
        public object ColumnWidth
        {
            set
            {
                for (int column = this.left; column <= this.right; column++)
                {
                    this.sheet.Column (column).Width = Convert.ToDouble (value);
                }
            }
        }

        /// <summary>Distance in points from the left edge of column A, from the widths of the columns before.</summary>
        public dynamic Left
        {
            get
            {
                double points = 0;
                for (int column = 1; column < this.left; column++)
                {
                    // A width in characters of the standard font is about 7 pixels each plus 5 of padding; 4 pixels make 3 points.
                    points += (this.sheet.Column (column).Width * 7 + 5) * 0.75;
                }

                return points;
            }
        }

        private IXLRange XLRange
        {
            get { return this.sheet.Range (this.top, this.left, this.bottom, this.right); }
        }

        /// <summary>Excel colours are numbers 0xBBGGRR.</summary>
        internal static XLColor ToColor (object value)
        {
            int bgr = Convert.ToInt32 (value);
            return XLColor.FromArgb (bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF);
        }
    }

    public class Font
    {
        private readonly IXLStyle style;

        internal Font (IXLStyle style)
        {
            this.style = style;
        }

        public object Color
        {
            set { this.style.Font.FontColor = Range.ToColor (value); }
        }
    }

    public class Interior
    {
        private readonly IXLStyle style;

        internal Interior (IXLStyle style)
        {
            this.style = style;
        }

        public object Color
        {
            set { this.style.Fill.BackgroundColor = Range.ToColor (value); }
        }
    }

    public class ChartObjects
    {
        private readonly List<ChartObject> charts = new List<ChartObject> ();

        /// <summary>A new embedded chart at the given place and size, in points.</summary>
        public ChartObject Add (double Left, double Top, double Width, double Height)
        {
            var chartObject = new ChartObject (Left, Top, Width, Height);
            this.charts.Add (chartObject);
            return chartObject;
        }
    }

    public class ChartObject
    {
        internal ChartObject (double left, double top, double width, double height)
        {
            this.Left = left;
            this.Top = top;
            this.Width = width;
            this.Height = height;
            this.Chart = new Chart ();
        }

        internal double Left { get; private set; }

        internal double Top { get; private set; }

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        public Chart Chart { get; private set; }
    }

    public class Chart
    {
        private readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis> ();

        internal Range Source { get; private set; }

        internal XlChartType Gallery { get; private set; }

        internal XlRowCol PlotBy { get; private set; }

        internal string Title { get; private set; }

        internal string CategoryTitle { get; private set; }

        internal string ValueTitle { get; private set; }

        /// <summary>Sets the chart's data, kind and titles; the other arguments are Excel's layout options.</summary>
        public void ChartWizard (object Source, object Gallery, object Format, object PlotBy, object CategoryLabels, object SeriesLabels, object HasLegend, object Title, object CategoryTitle, object ValueTitle, object ExtraTitle)
        {
            this.Source = (Range)Source;
            this.Gallery = (XlChartType)Gallery;
            this.PlotBy = (XlRowCol)PlotBy;
            this.Title = (string)Title;
            this.CategoryTitle = (string)CategoryTitle;
            this.ValueTitle = (string)ValueTitle;
        }

        /// <summary>The chart's axis of that type and group, the same one each time.</summary>
        public dynamic Axes (object Type, XlAxisGroup AxisGroup)
        {
            string key = Convert.ToInt32 (Type) + "/" + AxisGroup;
            Axis axis;
            if (!this.axes.TryGetValue (key, out axis))
            {
                axis = new Axis ();
                this.axes.Add (key, axis);
            }

            return axis;
        }
    }

    public class Axis
    {
        public double MinorUnit { get; set; }

        public double MinimumScale { get; set; }

        public bool HasMajorGridlines { get; set; }

        public bool HasMinorGridlines { get; set; }
    }
}
