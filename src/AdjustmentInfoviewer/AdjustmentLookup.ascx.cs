namespace Welririx.Billing
{
    #region Using

    using System;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.ServerApplication;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Net;
    using Welririx.UI.Web.Events;
    using Welririx.Search;
    using System.Web.UI;

    #endregion

    /// <summary>
    /// Interface component of the AdjustmentLookup visual applet, view type of search.
    /// </summary>
    public class AdjustmentLookup : UserControl
    {
        #region Controls

        /// <summary>Search Grid Layout container.</summary>
        protected SearchGridLayout sglContainer;

        /// <summary>Group Area container.</summary>
        protected GroupArea gaLookup;

        /// <summary>Account EditBox.</summary>
        protected EditBox ebAccount;

        /// <summary>Reason EditBox.</summary>
        protected EditBox ebReason;

        /// <summary>Line Item EditBox.</summary>
        protected EditBox ebLineItem;

        /// <summary>Billing Cycle EditBox.</summary>
        protected EditBox ebBillingCycle;

        /// <summary>Adjustment Type EditBox.</summary>
        protected EditBox ebAdjustmentType;

        /// <summary>Adjustment Date EditBox.</summary>
        protected EditBox ebAdjustmentDate;

        /// <summary>Adjustment Status DropDownBox.</summary>
        protected DropDownBox ddAdjustmentStatus;

        /// <summary>Account, Line Item, or Package DropDownBox.</summary>
        protected DropDownBox ddAdjustment;

        /// <summary>Group Area container.</summary>
        protected GroupArea gaAdjustmentResults;

        /// <summary>Adjustments grid.</summary>
        protected Grid gdAdjustmentResults;

        /// <summary>Adjustment ID column.</summary>
        protected GridColumn gcAdjustmentKey;

        /// <summary>Adjusted Date grid column.</summary>
        protected GridColumn gcAdjustedDate;

        /// <summary>Status grid column.</summary>
        protected GridColumn gcAdjustmentStatus;

        /// <summary>Amount grid column.</summary>
        protected GridColumn gcAmount;

        /// <summary>Reason grid column.</summary>
        protected GridColumn gcReason;

        /// <summary>Account grid column.</summary>
        protected GridColumn gcAccount;

        /// <summary>Line Item grid column.</summary>
        protected GridColumn gcLineItem;

        /// <summary>Designator grid column.</summary>
        protected GridColumn gcDesignator;

        #endregion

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
    /// Interface component of the AdjustmentLookup visual applet, view type of search.
    /// </summary>
    public class AdjustmentLookupApplet : SearchApplet
    {
        /// <summary>
        /// Server license name. When it is purchased, InitialLoad shows the billing cycle edit box
        /// and adds a billing cycle grid column.
        /// </summary>
        private const string UtilityBillingLicense = "Utility Billing";

        /// <summary>Applet specific Result codes.</summary>
        public struct ResultCodesApplet
        {
            /// <summary>This error occurs when a data component is not found.</summary>
            public const long CONTROLNotFound = 0;
        }

        #region Private constants...

        /// <summary>
        /// Child applets are named by full type name, so renaming one of these classes breaks its
        /// popup without a compile error.
        /// </summary>
        private const string m_ACCOUNTNUMBER_SEARCHApplet   = "Welririx.Billing.AccountNumberPopupApplet";
        private const string m_LINEITEM_SEARCHApplet  = "Welririx.Billing.AdjustmentLineItemPopupApplet";
        /// <summary>
        /// Opened with LineItemSetupTypeIndicator.ADJUSTMENTTYPE to list adjustment types.
        /// </summary>
        private const string m_ADJUSTMENTYPE_SEARCHApplet     = "Welririx.Billing.LineItemSearchApplet";            
        private const string m_BILLINGProductFamily = "Billing";

        private const string m_ADJUSTMENTLOOKUPPage = "AdjustmentLookup.ascx";

        private const string m_DEFAULTNavigationBar = "SearchDefaultNavBar";
        /// <summary>
        /// Control IDs passed to GetControlValueContaining and SetControlValueContaining. They must
        /// match the IDs declared on AdjustmentLookup.
        /// </summary>
        private const string m_ACCOUNTEditBox       = "ebAccount";
        private const string m_LINEITEMEditBox      = "ebLineItem";
        private const string m_REASONEditBox        = "ebReason";
        private const string m_PRIORITYEditBox      = "ebPriority";
        private const string m_ADJUSTMENTTYPEEditBox = "ebAdjustmentType";
        /// <summary>
        /// Read here by its short ID, while PopulateAdjustmentDropdown looks it up as
        /// SearchCombo_ddAdjustment. Both must refer to the same drop-down.
        /// </summary>
        private const string m_ADJUSTMENTDropDownBox = "ddAdjustment";
        private const string m_ADJUSTMENTSTATUSDropDownBox = "ddAdjustmentStatus";

        /// <summary>
        /// Stored as drop-down item values and matched by the switch in PerformSearch, so the two
        /// must stay identical.
        /// </summary>
        private const string m_ACCOUNTAdjustment = "ACCOUNT";
        private const string m_LINEITEMAdjustment = "LINEITEM";
        private const string m_PACKAGEAdjustment = "PACKAGE";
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
                return this.PagePath + "/"+ m_ADJUSTMENTLOOKUPPage;
            }
        }
        #endregion
        #region Initializers

        /// <summary>Initializes the visual applet.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public override Result InitView()
        {            
            Result res = Result.Success;
            // Without this access right base.InitView is never called, yet the method still
            // returns Success.
            if (CurrentUser.HasAccess(34400))
            {
                res += base.InitView(false, this.PageUrl);
            }                        
            return res;
        }
        #endregion

        #region Business...

        /// <summary>Optional event handler. Called once the applet is loaded - use to populate controls on the applet with initial values (such as drop downlists, applet status flags etc)</summary>
        /// <returns>The resulting code of the operation.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            // Each later step runs only while res is still a success, so one failure skips the
            // rest of the setup.
            res += base.InitialLoad();
            if (res.IsSuccess)
            {
                res += SetNavBarButtonsOnLoad(); //If this applet has no Search button, remove this call.            
            }
            if (res.IsSuccess)
            {
                res += PopulateAdjustmentDropdown();
            }
            if (res.IsSuccess)
            {
                bool isUtilityBillingLicenseInstalled = this.CurrentUser.HasPurchasedServerLicense(UtilityBillingLicense);
                // The edit box is hidden, not removed, when the license is absent. Its Visible
                // attribute is set on every initial load.
                res += SetControlAttribute("ebBillingCycle", "Visible", isUtilityBillingLicenseInstalled);
                if (res.IsSuccess)
                {
                    if (isUtilityBillingLicenseInstalled)
                    {
                        // The column exists only with the license. It is appended after the
                        // columns declared on the grid, so it always shows last.
                        GridColumn gcBillingCycle = new GridColumn("gcBillingCycle", "Billing Cycle");
                        gcBillingCycle.DataType = Welririx.UI.Web.Controls.DataType.String;
                        gcBillingCycle.Format = EditBox.TextFormats.None;
                        gcBillingCycle.ToolTip = "Billing Cycle";
                        gcBillingCycle.Bind = "Adjustment.Account.BillingCycle.Code";
                        gcBillingCycle.Moniker = "Welririx.Billing.Adjustment";
                        Grid gdResults = (Grid)FindControl("gdAdjustmentResults");
                        // A missing grid is skipped silently. Unlike the other lookups here, it
                        // adds no error result.
                        if (gdResults != null)
                        {
                            gdResults.Columns.Add(gcBillingCycle);
                        }
                    }
                }
            }           

            return res;
        }

        /// <summary>This will create a db clause based on the passed paremeter, this db clause should be saved in state so that the user can tell what search was performed last.</summary>
        /// <param name="p_dbWhere">The where clause to build upon.</param>
        /// <param name="p_bSubstitute">TRUE if the substitute values must be poplated (used in searches).</param>
        /// <returns>OK if all went well.</returns>
        protected override Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Result res = Result.Success;
            
            //First clear out p_dbWhere
            p_dbWhere = new DBOperativeCollection();

            // The incoming clause is discarded above, so only the filters built here reach
            // base.PerformSearch, along with what the base adds.
            object objAdjustment = GetControlValueContaining(m_ADJUSTMENTDropDownBox);
            if (objAdjustment != null)
            {
                // Rows whose AdjustmentCount is 1 or less, or null. The PACKAGE filter selects
                // AdjustmentCount above 1, so these are the non-package rows.
                DBOperativeCollection dbAdjustmentOp = new DBOperativeCollection();
                dbAdjustmentOp.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.AdjustmentCount", ComparisonOperator.LessThanOrEqualTo, 1));
                dbAdjustmentOp.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.AdjustmentCount", ComparisonOperator.IsNull, null));

                // Rows whose ParentAdjustment is 1 or less, or null. Each group is nested so that
                // a row need meet only one of its two terms.
                DBOperativeCollection dbPackagedAdjustmentOp = new DBOperativeCollection();
                dbPackagedAdjustmentOp.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.ParentAdjustment", ComparisonOperator.LessThanOrEqualTo, 1));
                dbPackagedAdjustmentOp.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.ParentAdjustment", ComparisonOperator.IsNull, null));

                // Any value other than the three constants, such as the blank first item, adds no
                // type filter and searches all adjustments.
                switch (Converter.CastToString(objAdjustment))
                {
                    // Account adjustments carry line item key 1. Both groups keep out package rows
                    // and rows with a parent above 1.
                    case m_ACCOUNTAdjustment:                        
                        p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.LineItem.LineItemKey", ComparisonOperator.EqualTo, 1));
                        p_dbWhere.Add(new IDOpNestCollection(dbPackagedAdjustmentOp, Concatinator.Or, Concatinator.And));
                        p_dbWhere.Add(new IDOpNestCollection(dbAdjustmentOp, Concatinator.Or, Concatinator.And));
                        break;
                    case m_LINEITEMAdjustment:
                        // Line item adjustments are those with a key above 1, the same range
                        // AdjustmentLineItemPopupApplet searches.
                        p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.LineItem.LineItemKey", ComparisonOperator.GreaterThan, 1));
                        p_dbWhere.Add(new IDOpNestCollection(dbPackagedAdjustmentOp, Concatinator.Or, Concatinator.And));
                        p_dbWhere.Add(new IDOpNestCollection(dbAdjustmentOp, Concatinator.Or, Concatinator.And));
                        break;
                    case m_PACKAGEAdjustment:
                        // Package rows have an AdjustmentCount above 1. No ParentAdjustment filter
                        // is applied here.
                        p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.AdjustmentCount", ComparisonOperator.GreaterThan, 1));
                        p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.AdjustmentCount", ComparisonOperator.IsNotNull, true));                        
                        break;
                }
            }
            else
            {
                // A null drop-down value is reported as a missing control, and the status filter
                // and the search itself are then skipped.
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Unable to find control in PerformSearch().");
            }


            if (res.IsSuccess)
            {
                object objAdjustmentStatus = GetControlValueContaining(m_ADJUSTMENTSTATUSDropDownBox);
                if (objAdjustmentStatus != null)
                {
                    string status = Converter.CastToString(objAdjustmentStatus);
                    // A blank or whitespace-only status adds no status filter.
                    if (status.Trim().Length > 0)
                    {
                        p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "Adjustment.Status", ComparisonOperator.EqualTo, status));
                    }
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                        "Unable to find control in PerformSearch().");
                }
            }
            

            //Call the baseclass to implement the rest of the clause
            if (res.IsSuccess)
            {
                // Runs only when both drop-downs returned a value.
                res += base.PerformSearch(p_dbWhere, p_bSubstitute);
            }

            return res;
        }

        #endregion
        #region Events

        /// <summary>Called when user clicks on the Account Details icon.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnClickAccountPopup()
        {
            Result res = Result.Success;
            object accountKey = GetControlValueContaining(m_ACCOUNTEditBox);

            if (accountKey != null)
            {
                // The current edit box text is passed on as a string, and OnCloseAccountPopup
                // receives the popup's result.
                res += CallChildApplet(m_ACCOUNTNUMBER_SEARCHApplet, new EventDelegate(OnCloseAccountPopup), Converter.CastToString(accountKey));
            }
            else
            {
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Unable to find control in OnClickAccountPopup().");
            }
            return res;
        }

        /// <summary>Called when user closes the Account popup screen.</summary>
        /// <param name="p_objAccount">New grid values.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnCloseAccountPopup(params object[] p_objAccount)
        {
            Result res = Result.Success;
            // Anything other than a GridState, or a state with no selected row, leaves the edit
            // box untouched.
            if ((p_objAccount != null) && (p_objAccount.Length > 0) && (p_objAccount[0] is GridState))
            {
                GridState state = p_objAccount[0] as GridState;
                if (state.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used, and the cell name must match a column
                    // of the account popup's grid.
                    res += SetControlValueContaining(m_ACCOUNTEditBox, state.SelectedRows[0].Cells["Account.Number"].Value);
                    res += Page.AddCommand(new CmdSetFocus(m_ACCOUNTEditBox));
                }
            }
            return res;
        }

        /// <summary>Called when user clicks on the Line Item Details icon.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnClickLineItemPopup()
        {
            Result res = Result.Success;
            object lineItemKey = GetControlValueContaining(m_LINEITEMEditBox);

            if (lineItemKey != null)
            {
                // The value is cast to long for AdjustmentLineItemPopupApplet.InitView. A key of 1
                // or less there shows all line items above 1 instead of one.
                res += CallChildApplet(m_LINEITEM_SEARCHApplet, new EventDelegate(OnCloseLineItemPopup), Converter.CastToLong(lineItemKey));
            }
            else
            {
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Unable to find control in OnClickLineItemPopup().");
            }
            return res;
        }

        /// <summary>Called when user closes the Line Item popup screen.</summary>
        /// <param name="p_objLineItem">New grid values.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnCloseLineItemPopup(params object[] p_objLineItem)
        {
            Result res = Result.Success;
            if ((p_objLineItem != null) && (p_objLineItem.Length > 0) && (p_objLineItem[0] is GridState))
            {
                GridState state = p_objLineItem[0] as GridState;
                if (state.SelectedRows.Count > 0)
                {
                    // The cell name is the column AdjustmentLineItemPopupApplet searches on, so
                    // renaming it there breaks this copy.
                    res += SetControlValueContaining(m_LINEITEMEditBox, Converter.CastToInt(state.SelectedRows[0].Cells["Adjustment.LineItem.LineItemKey"].Value));
                    res += Page.AddCommand(new CmdSetFocus(m_LINEITEMEditBox));
                }
            }
            return res;
        }

        /// <summary>Called when user clicks on the Adjustment Type Details icon.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnClickAdjustmentTypePopup()
        {
            Result res = Result.Success;
            object adjustmentType = GetControlValueContaining(m_ADJUSTMENTTYPEEditBox);

            if (adjustmentType != null)
            {
                res += CallChildApplet(m_ADJUSTMENTYPE_SEARCHApplet, new EventDelegate(OnCloseAdjustmentTypePopup), LineItemSetupTypeIndicator.ADJUSTMENTTYPE, adjustmentType, true);
            }
            else
            {
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Unable to find control in OnClickAdjustmentTypePopup().");
            }
            return res;
        }

        /// <summary>Called when user closes the Adjustment Type popup screen.</summary>
        /// <param name="p_objAdjustmentType">New grid values.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnCloseAdjustmentTypePopup(params object[] p_objAdjustmentType)
        {
            Result res = Result.Success;
            if ((p_objAdjustmentType != null) && (p_objAdjustmentType.Length > 0) && (p_objAdjustmentType[0] is GridState))
            {
                GridState state = p_objAdjustmentType[0] as GridState;
                if (state.SelectedRows.Count > 0)
                {
                    res += SetControlValueContaining(m_ADJUSTMENTTYPEEditBox, Converter.CastToString(state.SelectedRows[0].Cells["LineItemSetup.Code"].Value));
                    res += Page.AddCommand(new CmdSetFocus(m_ADJUSTMENTTYPEEditBox));
                }
            }
            return res;
        }
        #endregion
        #region Visual Manipulation...
        /// <summary>Set the NavigationBar's buttons visible before initial load or executing a search.</summary>
        /// <returns>The resulting code of the operation.</returns>
        private Result SetNavBarButtonsOnLoad()
        {
            Result res = Result.Success;
            NavigationBar nav = FindControl(m_DEFAULTNavigationBar) as NavigationBar;
            if (nav != null)
            {
                // The foreach casts every child to Button, so any other control type placed in the
                // bar throws InvalidCastException.
                foreach (Button cmd in nav.Controls)
                {
                    // IDs are matched by suffix, so prefixed IDs still match. Select and Print are
                    // hidden on every initial load.
                    if(cmd.ID.EndsWith("SearchSelectButton") || cmd.ID.EndsWith("SearchPrintButton"))
                    { 
                        cmd.Visible = false;
                    }
                    else if(Converter.CastToString(cmd.ID).EndsWith("SearchSearchButton"))
                    {
                        //To enable client side validation.
                        cmd.ValidatesPageControls = true;
                    }
                }
            }
            else
            {
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Navigation Bar not found in SetNavBarButtonsOnLoad().");
            }
            return res;
        }

        /// <summary>
        /// Appends a blank item and the three adjustment types, so calling it twice duplicates the
        /// items. Texts come from local string resources and values from the constants above.
        /// </summary>
        private Result PopulateAdjustmentDropdown()
        {
            Result res = Result.Success;

            DropDownBox ddAdjustment = FindControl("SearchCombo_ddAdjustment") as DropDownBox;

            if (ddAdjustment != null)
            {
                // Blank first item. Selecting it adds no type filter in PerformSearch.
                ddAdjustment.Items.Add(new DropDownItem(NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault));
                ddAdjustment.Items.Add(new DropDownItem(Strings.LoadLocalString("ACCOUNTDDItem", this), m_ACCOUNTAdjustment, NullDefault.StringDefault));
                ddAdjustment.Items.Add(new DropDownItem(Strings.LoadLocalString("LINEITEMDDItem", this), m_LINEITEMAdjustment, NullDefault.StringDefault));
                ddAdjustment.Items.Add(new DropDownItem(Strings.LoadLocalString("PACKAGEDDItem", this), m_PACKAGEAdjustment, NullDefault.StringDefault));
            }
            else
            {
                res += new Result(this, ResultCodesApplet.CONTROLNotFound, ResultSeverity.Error,
                    "Unable to find control in PopulateDropDowns().");
            }

            return res;
        }
        #endregion

    }
}
