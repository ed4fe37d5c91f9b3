using System;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace PrivaLor.SolidWorks
{
    /// <summary>
    /// Exposes methods for editing Excel design tables associated with the parts and assemblies. 
    /// </summary>
    public class ModelDesignTable : SolidWorksObject<DesignTable>
    {
        /*************** constructors ***********************/
        public ModelDesignTable(IDesignTable designTable) : base((DesignTable)designTable)
        {
        }

        public ModelDesignTable(DesignTable designTable) : base(designTable)
        {
        }

        /******************** public properties **************************/

        public bool AutoAddNewConfigs { get => _baseObject.AutoAddNewConfigs; set => _baseObject.AutoAddNewConfigs = value; }
        /// <summary>
        /// Both flags pass straight to the live design table with no caching.
        /// </summary>
        public bool AutoAddNewParams { get => _baseObject.AutoAddNewParams; set => _baseObject.AutoAddNewParams = value; }

        public bool EnableCellDropdownLists { get => _baseObject.EnableCellDropdownLists; set => _baseObject.EnableCellDropdownLists = value; }

        public string FileName { get => _baseObject.FileName; set => _baseObject.FileName = value; }

        /// <summary>
        /// The error is kept as an int in the interop and cast to the enum both ways, so an unknown
        /// code gives an unnamed enum value.
        /// </summary>
        public swDesignTableErrors_e LastError { get => (swDesignTableErrors_e)_baseObject.LastError; set => _baseObject.LastError = (int)value; }

        public bool LinkToFile { get => _baseObject.LinkToFile; set => _baseObject.LinkToFile = value; }

        /// <summary>
        /// The source type is stored as an int code and cast to and from the enum.
        /// </summary>
        public swDesignTableSourceTypes_e SourceType { get => (swDesignTableSourceTypes_e)_baseObject.SourceType; set => _baseObject.SourceType = (int)value; }

        /// <summary>
        /// Gets/sets a value indicating whether an existing design table is allowed to be modified when its customization is updated.
        /// </summary>
        public bool Updatable { get => _baseObject.Updatable; set => _baseObject.Updatable = value; }

        /// <summary>
        /// Gets or sets a value that specifies whether a warning message is displayed when the user tries to change a model's configuration.
        /// </summary>
        public bool Warn { get => _baseObject.Warn; set => _baseObject.Warn = value; }

        /// <summary>
        /// The worksheet is returned as an untyped object; callers must cast it to the spreadsheet
        /// type themselves.
        /// </summary>
        public object Worksheet => _baseObject.Worksheet;


        /********************** public methods **********************/

        public bool RowHidden(int row)
        {
            // Reads the indexed COM property for the row; no bounds check is done here.
            return _baseObject.get_RowHidden(row);
        }

        /// <summary>
        /// Reads the indexed COM property for the column; no bounds check is done here.
        /// </summary>
        public bool ColumnHidden(int column)
        {
            return _baseObject.get_ColumnHidden(column);
        }


        /// <summary>
        /// Attaches a design table to another document.
        /// </summary>
        /// <returns>True if successfull, false otherwise. Check LastError on failure.</returns>
        public bool Attach() => _baseObject.Attach();


        /// <summary>
        /// Detaches a design table from its associated part.
        /// </summary>
        public void Detach()
        {
            _baseObject.Detach();
        }


        /// <summary>
        /// Edits the feature for the DesignTable object.
        /// </summary>
        public void EditFeature()
        {
            _baseObject.EditFeature();
        }

        /// <summary>
        /// Opens a Microsoft Excel worksheet to manually edit the design table.
        /// </summary>
        /// <param name="newWindow">True to open the worksheet in a new window, false otherwise</param>
        /// <returns>The result of opening the worksheet. Check LastError for message on failure</returns>
        public object EditTable(bool newWindow)
        {
            // The return value is untyped; LastError holds the reason for a failure.
            return _baseObject.EditTable2(newWindow);
        }

        /// <summary>
        /// Gets the count of columns for this design table.
        /// </summary>
        /// <returns>An integer value of count</returns>
        public int GetColumnCount()
        {
            return _baseObject.GetColumnCount();
        }

        /// <summary>
        /// Gets the value of the specified table cell in its string form. 
        /// </summary>
        /// <param name="row">Row number of the cell. 0 in the top row of table and 0 is the first column</param>
        /// <param name="column">Column number of the cell</param>
        /// <returns>String of cell value</returns>
        public string GetEntryText(int row, int column)
        {
            return _baseObject.GetEntryText(row, column);
        }
        /// <summary>
        /// Gets the value of the specified table cell in its original type. 
        /// </summary>
        /// <param name="row">Row number of the cell. 0 in the top row of table and 0 is the first column</param>
        /// <param name="column">Column number of the cell</param>
        /// <returns>Returns the value in a type dependent on the type of cell</returns>
        public object GetEntryValue(int row, int column)
        {
            return _baseObject.GetEntryValue(row, column);
        }

        /// <summary>
        /// Gets the number of visible rows for this design table.
        /// </summary>
        /// <returns>An integer value of count</returns>
        public int GetRowCount()
        {
            // The visible count can be smaller than GetTotalRowCount when rows are hidden.
            return _baseObject.GetRowCount();
        }

        /// <summary>
        /// Gets the title for this design table.
        /// </summary>
        /// <returns>A string containing the title</returns>
        public string GetTitle()
        {
            return _baseObject.GetTitle();
        }


        /// <summary>
        /// Gets the total number of columns for this design table.
        /// </summary>
        /// <returns>An integer value of count</returns>
        public int GetTotalColumnCount()
        {
            return _baseObject.GetTotalColumnCount();
        }

        /// <summary>
        /// Gets the total number of rows for this design table.
        /// </summary>
        /// <returns>An integer value of count</returns>
        public int GetTotalRowCount()
        {
            return _baseObject.GetTotalRowCount();
        }

        public bool IsActive()
        {
            // Passes the interop call through; the wrapper keeps no state.
            return _baseObject.IsActive();
        }

        /// <summary>
        /// Saves the linked design table in the part as a native Microsoft Excel file.
        /// </summary>
        /// <param name="filePath"> Full path name of the new Microsoft Excel file.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public bool SaveAsExcelFile(string filePath)
        {
            // The path is passed unchanged, so it must be a full path.
            return _baseObject.SaveAsExcelFile(filePath);
        }

        /// <summary>
        /// Sets the value of the specified table cell as a string. 
        /// </summary>
        /// <param name="row">Row number of the cell. 0 in the top row of table and 0 is the first column</param>
        /// <param name="column">Column number of the cell</param>
        /// <param name="text">The new cell value</param>
        public void SetEntryText(int row, int column, string text)
        {
            _baseObject.SetEntryText(row, column, text);
        }
        /// <summary>
        /// Sets the value of the specified table cell as the specified type (number or text).
        /// </summary>
        /// <param name="row">Row number of the cell. 0 in the top row of table and 0 is the first column</param>
        /// <param name="column">Column number of the cell</param>
        /// <param name="isText">True if the value is text, or false if it is a number</param>
        /// <param name="value">The new cell value</param>
        public void SetEntryValue(int row, int column, bool isText, string value)
        {
            // isText decides whether the string is stored as text or parsed as a number by the
            // table.
            _baseObject.SetEntryValue(row, column, isText, value);
        }

        /// <summary>
        /// Gets the value of the specified table cell in its original type. 
        /// </summary>
        /// <param name="row">Row number of the cell. 0 in the top row of table and 0 is the first column</param>
        /// <param name="column">Column number of the cell</param>
        /// <returns>Returns the value in a type dependent on the type of cell</returns>
        public object SetEntryValue(int row, int column)
        {
            // Despite its name, this overload reads a cell; it calls GetEntryValue and changes
            // nothing.
            return _baseObject.GetEntryValue(row, column);
        }

        /// <summary>
        /// Updates the feature that contains the selected DesignTable object.
        /// </summary>
        /// <returns>True if successfull, false otherwise.</returns>
        public bool UpdateFeature()
        {
            return _baseObject.UpdateFeature();
        }

        /// <summary>
        /// Updates the model. All design table information is rebuilt without changing that file or creating a new configuration.
        /// </summary>
        /// <returns>True if successfull, false otherwise.</returns>
        public bool UpdateModel()
        {
            return _baseObject.UpdateModel();
        }

        /// <summary>
        /// Updates the configurations of the model as determined by the suite of configurations  in the specified design table columns, such as in the $CONFIGURATION@Name column.
        /// </summary>
        /// <param name="updateType">Options for editing</param>
        /// <param name="closeTable">True to close the table, false otherwise</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public bool UpdateTable(swDesignTableUpdateOptions_e updateType, bool closeTable)
        {
            // The update option enum is sent as an int code to the interop call.
            return _baseObject.UpdateTable((int)updateType, closeTable);
        }
    }
}
