namespace Welririx.Billing
{
    #region Using

    using System;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Net;
    using Welririx.UI.Web.Events;
    using Welririx.Search;
    using System.Web.UI;

    #endregion

    /// <summary>
    /// Interface component of the AdjustmentLineItemPopup visual applet, view type of search.
    /// </summary>
    public class AdjustmentLineItemPopup : UserControl
    {
        #region Event Handling

        /// <summary>Called when the server control is loaded to the page.</summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
    }

    /// <summary>
    /// Interface component of the AdjustmentLineItemPopup visual applet, view type of search.
    /// </summary>
    public class AdjustmentLineItemPopupApplet : SearchApplet
    {
        /// <summary>Applet specific Result codes.</summary>
        public struct ResultCodesApplet
        {
            /// <summary>This error occurs when a NULL object is retrieved from state.</summary>
            public const long NULLObject = 0;
        }

        #region Private constants...
        /// <summary>
        /// Product family passed with every common-ID clause this applet builds.
        /// </summary>
        private const string m_BILLINGProductFamily = "Billing";

        /// <summary>
        /// State key under which InitView stores the line item key. InitialLoad reads it to fill
        /// the edit box, and PerformSearch reads it once and then clears it.
        /// </summary>
        private const string m_SVLineItemKey = "LINEITEMKEY";

        private const string m_LINEITEMLOOKUPPage = "AdjustmentLineItemPopup.ascx";

        /// <summary>
        /// ID of the search edit box that InitialLoad fills with the stored key.
        /// </summary>
        private const string m_LINEITEMEditBox       = "SearchEdit_ebLineItemKey";
        #endregion

        #region Overrides

        /// <summary>
        /// Returns the URL of this visual applet.
        /// This is used internally for data communication between applets (GridState).
        /// Override it when the visual applet is a user control and implement code similar to this: { return "this.MyUserControl.AppRelativeVirtualPath"; }.
        /// In every other circumstance returning an empty string is sufficient.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/"+ m_LINEITEMLOOKUPPage;
            }
        }
        #endregion

        #region Initializers

        /// <summary>Initializes the visual applet.</summary>
        /// <param name="p_iLineitemKey">The linekey to search on.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result InitView(long p_iLineitemKey)
        {
            Result res = Result.Success;
            res += base.InitView(true, true, this.PageUrl);

            // Saved even when the base InitView call has failed, since res is not checked first.
            this.SaveStateValue(m_SVLineItemKey, p_iLineitemKey);
            
            return res;
        }
        #endregion
        #region ChildApplet related...
        /// <summary>Called when a child applet (operating in OK_CANCEL mode) has failed to populate.</summary>
        protected override void CleanUpStateSettings()
        {
            this.ClearStateValue(m_SVLineItemKey);
            base.CleanUpStateSettings();
        }
        #endregion
        #region Business...
        /// <summary>Optional event handler. Called once the applet is loaded - use to populate controls on the applet with initial values (such as drop downlists, applet status flags etc).</summary>
        /// <returns>The resulting code of the operation.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            
            object objLineItemKey = GetStateValue(m_SVLineItemKey);
            if (objLineItemKey != null)
            {
                long lineitemKey = Converter.CastToLong(objLineItemKey);
                // Keys of 1 or below are not shown. This matches the search, which never returns a
                // line item key of 1 or less.
                if (lineitemKey > 1)
                {
                    res += SetControlValue(m_LINEITEMEditBox, objLineItemKey);
                }
            }
            else
            {
                // A missing state value is an error, and it also stops base.InitialLoad from
                // running.
                res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "NULL objLineItemKey in InitialLoad().");
            }
            if (res.IsSuccess)
            {
                res += base.InitialLoad();
            }
                            
            return res;
        }
        
        /// <summary>This will create a db clause based on the passed parameter, this db clause should be saved in state so that the user can tell what search was performed last.</summary>
        /// <param name="p_dbWhere">The where clause to build upon.</param>
        /// <param name="p_bSubstitute">TRUE if the substitute values must be populated (used in searches).</param>
        /// <returns>OK if all went well.</returns>
        protected override Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Result res = Result.Success;
            
            //First clear out p_dbWhere
            p_dbWhere = new DBOperativeCollection();

            // The incoming clause is discarded above. Every search keeps only keys above 1, while
            // the account filter in AdjustmentLookupApplet matches key 1 exactly.
            p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.LineItem.LineItemKey", ComparisonOperator.GreaterThan, 1));

            object objLineItemKey = GetStateValue(m_SVLineItemKey);            
            if (objLineItemKey != null)
            {
                long lineitemKey = Converter.CastToLong(objLineItemKey);
                if (lineitemKey > 1)
                {
                    // Narrows the results to the one key passed to InitView. It is added alongside
                    // the greater-than clause.
                    p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.LineItem.LineItemKey", ComparisonOperator.EqualTo, lineitemKey));                    
                }
                // Cleared after the first search whatever its value, so later searches in this
                // popup drop the single-key filter.
                ClearStateValue(m_SVLineItemKey);
            }

            res += base.PerformSearch(p_dbWhere, p_bSubstitute);
            
            return res;
        }
        #endregion
        #region Events
        /// <summary>Called when a line item is selected.</summary>
        ///<returns>The resulting code of the operation.</returns>
        public Result OnSelectLineItem()
        {
            Result res = Result.Success;
              
            // The selected row goes back to the caller, and AdjustmentLookupApplet reads its
            // Adjustment.LineItem.LineItemKey cell.
            res += base.SelectRecord();
            
            return res;
        }

        #endregion
    }
}
