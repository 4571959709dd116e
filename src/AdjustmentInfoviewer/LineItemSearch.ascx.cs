namespace Welririx.Billing
{
    #region Using

    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Search;

    #endregion

    /// <summary>
    /// Interface component of the LineItemSearch visual applet, view type of search: the line item setups of one type.
    /// </summary>
    public class LineItemSearchApplet : SearchApplet
    {
        #region Private constants...
        private const string m_BILLINGProductFamily = "Billing";

        private const string m_SVTypeIndicator = "TYPEINDICATOR";
        private const string m_SVCode = "CODE";

        private const string m_LINEITEMSEARCHPage = "LineItemSearch.ascx";

        private const string m_CODEEditBox = "SearchEdit_ebCode";
        #endregion

        #region Overrides

        /// <summary>Returns the URL of this visual applet.</summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_LINEITEMSEARCHPage;
            }
        }
        #endregion

        #region Initializers

        /// <summary>Initializes the visual applet.</summary>
        /// <param name="p_eTypeIndicator">The type of line item setup listed.</param>
        /// <param name="p_objCode">The code to search on.</param>
        /// <param name="p_bAutoSearch">True to search as soon as it is loaded.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result InitView(LineItemSetupTypeIndicator p_eTypeIndicator, object p_objCode, bool p_bAutoSearch)
        {
            Result res = Result.Success;
            res += base.InitView(true, p_bAutoSearch, this.PageUrl);

            this.SaveStateValue(m_SVTypeIndicator, p_eTypeIndicator);
            this.SaveStateValue(m_SVCode, p_objCode);

            return res;
        }
        #endregion
        #region Business...
        /// <summary>Called once the applet is loaded: puts the code in the search field, then searches.</summary>
        /// <returns>The resulting code of the operation.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            res += SetControlValue(m_CODEEditBox, GetStateValue(m_SVCode));
            if (res.IsSuccess)
            {
                res += base.InitialLoad();
            }
            return res;
        }

        /// <summary>Searches the line item setups of the type.</summary>
        /// <param name="p_dbWhere">The where clause to build upon.</param>
        /// <param name="p_bSubstitute">TRUE if the substitute values must be populated (used in searches).</param>
        /// <returns>OK if all went well.</returns>
        protected override Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Result res = Result.Success;
            p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "LineItemSetup.TypeIndicator", ComparisonOperator.EqualTo, Converter.CastToString(GetStateValue(m_SVTypeIndicator))));
            res += base.PerformSearch(p_dbWhere, p_bSubstitute);
            return res;
        }
        #endregion
        #region Events
        /// <summary>Called when a line item setup is selected.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnSelectLineItemSetup()
        {
            Result res = Result.Success;
            res += base.SelectRecord();
            return res;
        }
        #endregion
    }
}
