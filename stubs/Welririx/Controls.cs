// Stand-in of the Welririx platform (namespace Welririx.UI.Web.Controls): plain ASP.NET controls with the
// members the Billing views and applets use. It is not the maker's code.
namespace Welririx.UI.Web.Controls
{
    #region Using

    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    #endregion

    /// <summary>The data type of a grid column.</summary>
    public enum DataType
    {
        /// <summary>Text.</summary>
        String
    }

    /// <summary>A text box; a search field when it has a <see cref="Bind"/>.</summary>
    public class EditBox : TextBox
    {
        /// <summary>How the text is formatted.</summary>
        public enum TextFormats
        {
            /// <summary>As it is.</summary>
            None
        }

        /// <summary>Gets or sets the common ID that the field searches on.</summary>
        public string Bind { get; set; }
    }

    /// <summary>An item of a <see cref="DropDownBox"/>.</summary>
    public class DropDownItem
    {
        /// <summary>Initializes an empty item (as declared in a view).</summary>
        public DropDownItem()
        {
        }

        /// <summary>Initializes an item.</summary>
        public DropDownItem(string p_sText, string p_sValue, string p_sToolTip)
        {
            Text = p_sText;
            Value = p_sValue;
            ToolTip = p_sToolTip;
        }

        /// <summary>Gets or sets the text shown.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets the value.</summary>
        public string Value { get; set; }

        /// <summary>Gets or sets the tool tip.</summary>
        public string ToolTip { get; set; }
    }

    /// <summary>A drop-down list whose value is the selected item's value.</summary>
    [ParseChildren(true, "Items")]
    public class DropDownBox : WebControl
    {
        /// <summary>Gets the items.</summary>
        public List<DropDownItem> Items { get; } = new List<DropDownItem>();

        /// <summary>Gets or sets the selected value.</summary>
        public string SelectedValue { get; set; } = string.Empty;
    }

    /// <summary>A button of a <see cref="NavigationBar"/>.</summary>
    public class Button : Control
    {
        /// <summary>Gets or sets a value indicating whether a click validates the page on the client.</summary>
        public bool ValidatesPageControls { get; set; }
    }

    /// <summary>A bar of buttons.</summary>
    public class NavigationBar : Control
    {
    }

    /// <summary>A titled area.</summary>
    public class GroupArea : Control
    {
        /// <summary>Gets or sets the title.</summary>
        public string Title { get; set; }

        /// <summary>Gets or sets the icon.</summary>
        public string IconUrl { get; set; }
    }

    /// <summary>The layout of a search view: its fields get the IDs SearchEdit_&lt;ID&gt; and SearchCombo_&lt;ID&gt;,
    /// and it holds the navigation bar SearchDefaultNavBar.</summary>
    public class SearchGridLayout : Control
    {
        /// <summary>Initializes the layout with its navigation bar.</summary>
        public SearchGridLayout()
        {
            NavigationBar l_cNavigationBar = new NavigationBar { ID = "SearchDefaultNavBar" };
            foreach (string l_sButton in new[] { "SearchSearchButton", "SearchSelectButton", "SearchPrintButton" })
            {
                l_cNavigationBar.Controls.Add(new Button { ID = l_sButton });
            }
            Controls.Add(l_cNavigationBar);
        }

        /// <summary>Names the fields of a control added to the layout.</summary>
        protected override void AddedControl(Control p_cControl, int p_iIndex)
        {
            base.AddedControl(p_cControl, p_iIndex);
            NameFields(p_cControl);
        }

        private static void NameFields(Control p_cControl)
        {
            if (p_cControl is EditBox || p_cControl is DropDownBox)
            {
                p_cControl.ID = (p_cControl is EditBox ? "SearchEdit_" : "SearchCombo_") + p_cControl.ID;
            }
            foreach (Control l_cChild in p_cControl.Controls)
            {
                NameFields(l_cChild);
            }
        }
    }

    /// <summary>A column of a <see cref="Grid"/>.</summary>
    public class GridColumn : Control
    {
        /// <summary>Initializes a column (as declared in a view).</summary>
        public GridColumn()
        {
        }

        /// <summary>Initializes a column.</summary>
        public GridColumn(string p_sID, string p_sCaption)
        {
            ID = p_sID;
            Caption = p_sCaption;
        }

        /// <summary>Gets or sets the caption.</summary>
        public string Caption { get; set; }

        /// <summary>Gets or sets the data type.</summary>
        public DataType DataType { get; set; }

        /// <summary>Gets or sets the format.</summary>
        public EditBox.TextFormats Format { get; set; }

        /// <summary>Gets or sets the tool tip.</summary>
        public string ToolTip { get; set; }

        /// <summary>Gets or sets the common ID of the cell's value.</summary>
        public string Bind { get; set; }

        /// <summary>Gets or sets the business component of the value.</summary>
        public string Moniker { get; set; }
    }

    /// <summary>A cell of a <see cref="GridRow"/>.</summary>
    public class GridCell
    {
        /// <summary>Gets or sets the value.</summary>
        public object Value { get; set; }
    }

    /// <summary>A row of a <see cref="GridState"/>.</summary>
    public class GridRow
    {
        /// <summary>Gets the cells, by column name.</summary>
        public Dictionary<string, GridCell> Cells { get; } = new Dictionary<string, GridCell>();

        /// <summary>Gets or sets a value indicating whether the user selected the row.</summary>
        public bool Selected { get; set; }
    }

    /// <summary>The rows of a grid and the user's selection.</summary>
    public class GridState
    {
        /// <summary>Gets the rows.</summary>
        public List<GridRow> Rows { get; } = new List<GridRow>();

        /// <summary>Gets the selected rows.</summary>
        public List<GridRow> SelectedRows
        {
            get { return Rows.Where(r => r.Selected).ToList(); }
        }

        /// <summary>Removes every row.</summary>
        public void ClearData()
        {
            Rows.Clear();
        }

        /// <summary>Adds a row for each row of a table, its cells named by the table's columns.</summary>
        public void AddData(DataTable p_dtData, bool p_bAppend)
        {
            if (!p_bAppend)
            {
                ClearData();
            }
            foreach (DataRow l_drRow in p_dtData.Rows)
            {
                GridRow l_cRow = new GridRow();
                foreach (DataColumn l_dcColumn in p_dtData.Columns)
                {
                    l_cRow.Cells[l_dcColumn.ColumnName] = new GridCell { Value = l_drRow.IsNull(l_dcColumn) ? null : l_drRow[l_dcColumn] };
                }
                Rows.Add(l_cRow);
            }
        }
    }

    /// <summary>A grid: its columns are its child controls, its rows are in its <see cref="State"/>.</summary>
    public class Grid : Control
    {
        /// <summary>Gets the columns.</summary>
        public ControlCollection Columns
        {
            get { return Controls; }
        }

        /// <summary>Gets the rows and the selection.</summary>
        public GridState State { get; } = new GridState();

        /// <summary>Adds a row for each row of a table.</summary>
        public void AddData(DataTable p_dtData, bool p_bAppend)
        {
            State.AddData(p_dtData, p_bAppend);
        }
    }

    /// <summary>A line of text: its {0}, {1}... take the texts of its labels in order.</summary>
    public class TextTemplate : Control
    {
        /// <summary>Gets or sets the template.</summary>
        public string Template { get; set; }

        /// <summary>Gets the template filled with the labels' texts.</summary>
        public string Text
        {
            get { return string.Format(Template, Controls.OfType<Label>().Select(l => (object)l.Text).ToArray()); }
        }
    }
}
