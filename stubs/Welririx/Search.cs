// Stand-in of the Welririx platform (namespace Welririx.Search): the search applet base. It is not the maker's code.
namespace Welririx.Search
{
    #region Using

    using System.Data;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    #endregion

    /// <summary>An applet whose view searches: its search fields (EditBoxes with a Bind) and the applet's clause fill its results grid.</summary>
    public abstract class SearchApplet : Applet
    {
        private const string m_SVSearchClause = "SEARCHCLAUSE";

        private bool m_bAutoSearch;

        /// <summary>Initializes the search applet.</summary>
        public Result InitView(bool p_bOkCancel, string p_sUrl)
        {
            return InitView(p_bOkCancel, false, p_sUrl);
        }

        /// <summary>Initializes the search applet.</summary>
        public Result InitView(bool p_bOkCancel, bool p_bAutoSearch, string p_sUrl)
        {
            m_bAutoSearch = p_bAutoSearch;
            return OpenWindow(p_sUrl, 0, 0);
        }

        /// <summary>The Search button: searches on the applet's clause and the filled search fields.</summary>
        public Result Search()
        {
            return PerformSearch(new DBOperativeCollection(), true);
        }

        /// <summary>Hands the results grid's state, with the selected rows, to the caller and closes.</summary>
        public Result SelectRecord()
        {
            return CloseWindow(ViewControls().OfType<Grid>().First().State);
        }

        /// <summary>Searches at once when the applet was opened to.</summary>
        protected internal override Result InitialLoad()
        {
            Result res = Result.Success;
            res += base.InitialLoad();
            if (res.IsSuccess && m_bAutoSearch)
            {
                res += Search();
            }
            return res;
        }

        /// <summary>Adds a clause for every filled search field, runs the clause on the results grid's table,
        /// fills the grid (a row per match, a cell per column's Bind) and keeps the clause in state.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Result res = Result.Success;
            foreach (EditBox l_cField in ViewControls().OfType<EditBox>().Where(f => f.Bind != null && f.Text.Length > 0))
            {
                p_dbWhere.Add(new IDOperativeByCommonID(NullDefault.StringDefault, l_cField.Bind, ComparisonOperator.EqualTo, l_cField.Text));
            }
            Grid l_cGrid = ViewControls().OfType<Grid>().FirstOrDefault();
            if (l_cGrid != null)
            {
                string[] l_sBinds = l_cGrid.Columns.OfType<GridColumn>().Select(c => c.Bind).ToArray();
                DataTable l_dtResults = new DataTable();
                foreach (string l_sBind in l_sBinds)
                {
                    l_dtResults.Columns.Add(l_sBind, typeof(object));
                }
                foreach (DataRow l_drRow in Database.Select(l_sBinds[0].Split('.')[0], p_dbWhere))
                {
                    l_dtResults.Rows.Add(l_sBinds.Select(b => IDOperativeByCommonID.Read(l_drRow, b)).ToArray());
                }
                l_cGrid.AddData(l_dtResults, false);
                SaveStateValue(m_SVSearchClause, p_dbWhere);
            }
            else
            {
                res += new Result(this, 0, ResultSeverity.Error, "No results grid in PerformSearch().");
            }
            return res;
        }
    }
}
