namespace MILATOR.Wordvote.View
{
    /// <summary>
    /// Row data
    /// </summary>
    internal class RowData
    {
        /// <summary>
        /// Initializes a new instance of the RowData class.
        /// </summary>
        /// <param name="data">
        /// The data
        /// </param>
        public RowData(string[] data)
        {
            this.ColumnData = data;
        }

        /// <summary>
        /// Pad to number of columns specified
        /// </summary>
        /// <param name="columns">
        /// The number of columns
        /// </param>
        public void Pad(int columns)
        {
            // A row already the requested width keeps its own array.
            if (columns == this.ColumnData.Length)
            {
                return;
            }

            var rowData = this.ColumnData;
            // Longer rows are cut to the given width and shorter ones filled with empty strings,
            // so every cell is non-null.
            this.ColumnData = new string[columns];
            for (int i = 0; i < columns; i++)
            {
                if (i < rowData.Length)
                {
                    this.ColumnData[i] = rowData[i];
                }
                else
                {
                    this.ColumnData[i] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the column data
        /// </summary>
        public string[] ColumnData { get; private set; }
    }
}
