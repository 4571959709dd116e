/*
 * Shows one billing adjustment in a pop-up info viewer and redraws it as the user moves between
 * records, tabs and linked adjustments. SetDefaultValues creates the adjustment component and
 * stores it in CompList under the "Adjustment" ID, and every later method fetches that same object
 * from there. InitView checks the user's access, writes the requested key onto the component and
 * opens the page. InitialLoad then loads the record by that key and renders it. Rendering swaps in
 * the information control, rebuilds the summary labels, fills the approval history grid and shows
 * either the transactions tab or the packaged adjustments tab. Each step adds into a Result, and
 * most later steps run only while that Result is still a success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Xml.Linq;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Strings = Welririx.Core.ServerApplication.Strings;

namespace Welririx.Billing
{
    #region Class Declarations

    /// <summary>
    /// Encapsulates Adjustment Infoviewer Applet Class
    /// </summary>
    /// <docmodule path="CP1/Billing/Adjustment" eaid="2194B8FF-EA0E-4e33-8EE1-EDFE852351E3" created="04/15/2010">
    /// </docmodule>
    public class AdjustmentInfoviewerApplet : Welririx.UI.Web.InfoViewerApplet
    {
        #region Applet Constants

        /// <summary>
        /// Adjustment Key constant
        /// </summary>
        private const string m_ADJUSTMENT = "Adjustment";
        /// <summary>
        /// Welririx.Billing.Adjustment constant
        /// </summary>
        private const string m_ADJUSTMENTMoniker = "Welririx.Billing.Adjustment";

        /// <summary>
        /// Welririx.Billing.AdjustmentInfoviewerApplet Moniker constant
        /// </summary>
        private const string ADJUSTMENT_INFOVIEWER_MONIKER = "Welririx.Billing.AdjustmentInfoviewerApplet";

        /// <summary>
        /// AdjustmentInfoviewer Page constant
        /// </summary>
        private const string m_PAGE = "AdjustmentInfoviewer.aspx";

        /// <summary>
        /// AdjustmentBlank Page Url constant
        /// </summary>
        private const string m_ADJUSTMENTBLANKPage = "/AdjustmentBlank.ascx";
        /// <summary>
        /// AdjustmentInformation Page Url constant
        /// </summary>
        private const string m_ADJUSTMENTINFORMATIONPage = "/AdjustmentInformation.ascx";
        /// <summary>
        /// Adjustment_Transactions_Tab_Page Page Url constant
        /// </summary>
        private const string ADJUSTMENT_TRANSACTIONS_TAB_PAGE = "/AdjustmentTransactions.ascx";
        /// <summary>
        /// Adjustment_Approval_History_Tab_Page Url constant
        /// </summary>
        private const string ADJUSTMENT_APPROVAL_HISTORY_TAB_PAGE = "/AdjustmentApprovalHistory.ascx";
        /// <summary>
        /// Packaged_Adjustments_Tab_Page Page Url constant
        /// </summary>
        private const string PACKAGED_ADJUSTMENTS_TAB_PAGE = "/PackagedAdjustments.ascx";

        /// <summary>
        /// gaAdjustmentGrid GroupArea constant
        /// </summary>
        private const string ADJUSTMENT_GRID_GROUPAREA = "gaAdjustmentGrid";
        /// <summary>
        /// gaAdjustmentInfo GroupArea constant
        /// </summary>
        private const string ADJUSTMENT_INFO_GROUPAREA = "gaAdjustmentInfo";

        /// <summary>
        /// Approval History Grid Control constant
        /// </summary>
        private const string APPROVAL_HISTORY_GRID = "grdApprovalHistory";
        /// <summary>
        /// PackagedAdjustments Grid Control constant
        /// </summary>
        private const string PACKAGED_ADJUSTMENTS_GRID = "grdPackagedAdjustments";
        /// <summary>
        /// Adjustment Information UCC constant
        /// </summary>
        private const string ADJUSTMENT_INFORMATION_UCC = "uccAdjustmentInformation";
        /// <summary>
        /// Approval History Tab Page constant
        /// </summary>
        private const string APPROVAL_HISTORY_TAB = "tPageApprovalHistory";
        /// <summary>
        /// Approval Transactions Tab Page constant
        /// </summary>
        private const string APPROVAL_TRANSACTIONS_TAB = "tPageAdjustmentTransactions";
        /// <summary>
        /// Packaged Adjustments Tab Page constant
        /// </summary>
        private const string PACKAGED_ADJUSTMENTS_TAB = "tPagePackagedAdjustments";

        /// <summary>
        /// height about infoviewer
        /// </summary>
        private const int HEIGHT = 550;
        /// <summary>
        /// width about infoviewer
        /// </summary>
        private const int WIDTH = 650;

        /// <summary>
        /// Adjustment Icon constant
        /// </summary>
        private const string m_ADJUSTMENTIcon = "Billing\\Adjust Account\\32x32_AccountAdjustment.gif";

        #endregion Applet Constants

        #region Inner Structure

        /// <summary>
        /// The result codes for <see cref="AdjustmentInfoviewerApplet"/>
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// NULLComponent - Unable to Locate Adjustment Object
            /// </summary>
            public const Int64 NULLComponent = 0;

            /// <summary>
            /// NOTFOUNDControl - The control cannot be located
            /// </summary>
            public const Int64 NOTFOUNDControl = 1;

            /// <summary>
            /// NULLObject - Object is null
            /// </summary>
            public const Int64 NULLObject = 2;
        }

        #endregion Inner Structure


        #region Properties

        /// <summary>
        /// Gets the PageURL.
        /// </summary>
        /// <value>The page URL.</value>

        protected override string PageUrl
        {
            get
            {
                // The page address is PagePath, a slash and the fixed page name, so a PagePath of
                // "/Billing" gives "/Billing/AdjustmentInfoviewer.aspx". InitView opens this
                // address as the pop-up window.
                return PagePath + "/" + m_PAGE;
            }
        }
        #endregion Properties

        #region Component Set-up Methods

        /// <summary>
        /// Sets up Comp List
        /// </summary>
        /// <returns></returns>

        protected override Result SetDefaultValues()
        {
            // Starts from success so the base defaults and the steps below can add their outcomes
            // into one result.
            Result l_cResult = Result.Success;
            // The base defaults run before the adjustment component is created and registered.
            l_cResult += base.SetDefaultValues();

            // Create Adjustment Object
            IAdjustment l_cAdjustment = this.NewComponent(m_ADJUSTMENTMoniker) as IAdjustment;
            // If NewComponent returns null or an object that is not an IAdjustment, nothing is
            // registered and no error is added here. The later lookups then report NULLComponent
            // instead.
            if (l_cAdjustment != null)
            {
                // Every other method finds the adjustment by this "Adjustment" ID, so the ID used
                // here and the ID in those lookups must stay the same.
                CompList.Add(l_cAdjustment, m_ADJUSTMENT);
            }
            // The result holds the base defaults' outcome only, since creating the component adds
            // nothing to it.
            return l_cResult;
        }

        #endregion Method

        #region Event Methods
        /// <summary>
        /// Cleans up the state settings of the Applet.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Only delegates to the base class, because this applet keeps no state of its own
            // outside the shared CompList.
            base.CleanUpStateSettings();
        }

        #endregion Event Methods

        #region Public Methods

        /// <summary>
        /// InitView - Id Param being passed handing back to widget calling InitView
        /// </summary>
        /// <param name="p_iAdjustmentKey">Adjustment Key unique key of record.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public Result InitView(int p_iAdjustmentKey)
        {
            Result l_cResult = Result.Success;
            // Without the adjustment-actions right, the whole body is skipped and the untouched
            // success result is returned. No window opens and no error is reported in that case.
            if (CurrentUser.HasAccess(SecurableItem.AM_ADJUSTMENTACTIONS))
            {
                // This is the component registered in SetDefaultValues. InitialLoad later reads
                // the key set on it here.
                IAdjustment l_cAdjustment = CompList.GetByID(m_ADJUSTMENT) as IAdjustment;

                // Setup Applet
                if (l_cAdjustment != null)
                {
                    // The key must be stored before the window opens, because InitialLoad calls
                    // LoadByKey on this same object and relies on it.
                    l_cAdjustment.AdjustmentKey = p_iAdjustmentKey;
                }
                else
                {
                    // A missing component becomes an error result, and the two gated steps below
                    // are then skipped.
                    l_cResult += new Result(this,
                                            ResultCodesApplet.NULLComponent,
                                            ResultSeverity.Error,
                                            "NULL Adjustment object in COMPLIST in InitView().");
                }

                // The info viewer is set up with the same key and the component ID, and only if
                // the component was found.
                if (l_cResult.IsSuccess)
                    l_cResult += InitInfoViewer(p_iAdjustmentKey, m_ADJUSTMENT);

                // The window opens last, at 650 pixels wide by 550 high, and only when every
                // earlier step succeeded.
                if (l_cResult.IsSuccess)
                    l_cResult += OpenWindow(PageUrl, WIDTH, HEIGHT);
            }
            // Holds the outcome of the access branch, or plain success when the user had no
            // access.
            return l_cResult;
        }


        /// <summary>
        /// Called during first loading - will render necessary controls
        /// for display of a given record
        /// </summary>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        protected override Result InitialLoad()
        {
            // Collects the base load, the record load and the render into one result.
            Result l_cResult = Result.Success;

            // The base load's outcome is added but does not gate the record load. Only the render
            // below checks IsSuccess.
            l_cResult += base.InitialLoad();

            // This is the same component that InitView filled with the key.
            IAdjustment l_cInitialAdjustment = CompList.GetByID(m_ADJUSTMENT) as IAdjustment;

            // Get the Adjustment object based on the Adjustment Key passed in
            if (l_cInitialAdjustment != null)
            {
                // LoadByKey reads the key that InitView placed on the component.
                l_cResult += l_cInitialAdjustment.LoadByKey();
            }
            else
            {
                // A missing component is reported as NULLComponent. That failure stops the render
                // that follows.
                l_cResult += new Result(this,
                                        ResultCodesApplet.NULLComponent,
                                        ResultSeverity.Error,
                                        "NULL Adjustment object in COMPLIST in InitialLoad().");
            }

            // Render 
            if (l_cResult.IsSuccess)
                l_cResult += RenderAdjustmentInfoViewerPage();

            // A failed record load also leaves the page unrendered, because the render is gated on
            // IsSuccess.
            return l_cResult;
        }


        /// <summary>
        /// If a block of record is found, the next button will be enable to select and
        /// this is the method that handles the change to the next record.
        /// </summary>
        /// <param name="p_objAdjustmentKey">Adjustment Key unique key of record.</param>
        /// <param name="p_bWindowClosed">Window closed indicator.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public override Result InfoNextButtonClicked(object p_objAdjustmentKey, bool p_bWindowClosed)
        {
            // Starts from success so the base handler and the render can add into one result.
            Result l_cResult = Result.Success;

            // A null key skips the base handler entirely and returns a NULLObject error instead.
            if (p_objAdjustmentKey != null)
            {
                // The base navigation runs first. The render afterwards reads the adjustment from
                // CompList, not from the key argument.
                l_cResult += base.InfoNextButtonClicked(p_objAdjustmentKey, p_bWindowClosed);

                // The key is converted only to decide whether to render. It is not passed on
                // anywhere.
                int l_iAdjustmentKey = Converter.CastToInt(p_objAdjustmentKey);

                // No render happens when the base handler failed or when the converted key equals
                // NullDefault.IntDefault.
                if (l_cResult.IsSuccess && l_iAdjustmentKey != NullDefault.IntDefault)
                {
                    l_cResult += RenderAdjustmentInfoViewerPage();
                }
            }
            else
            {
                // This error is the only outcome for a null key, since neither the base handler
                // nor the render runs.
                l_cResult += new Result(this,
                                        ResultCodesApplet.NULLObject,
                                        ResultSeverity.Error,
                                        "NULL p_objAdjustmentKey in InfoNextButtonClicked().");
            }

            return l_cResult;
        }


        /// <summary>
        /// If a block of record is found, the previous button will be enable to select and
        /// this is the method that handles the change to the previous record.
        /// </summary>
        /// <param name="p_objAdjustmentKey">Adjustment Key unique key of record.</param>
        /// <param name="p_bWindowClosed">Window closed indicator.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public override Result InfoPreviousButtonClicked(object p_objAdjustmentKey, bool p_bWindowClosed)
        {
            // Mirrors InfoNextButtonClicked step for step, using the base previous-record handler
            // instead.
            Result l_cResult = Result.Success;

            // A null key skips the base handler and yields a NULLObject error.
            if (p_objAdjustmentKey != null)
            {
                l_cResult += base.InfoPreviousButtonClicked(p_objAdjustmentKey, p_bWindowClosed);

                // The converted key only gates the render below.
                int l_iAdjustmentKey = Converter.CastToInt(p_objAdjustmentKey);

                // Rendering needs both a successful base handler and a key other than
                // NullDefault.IntDefault.
                if (l_cResult.IsSuccess && l_iAdjustmentKey != NullDefault.IntDefault)
                {
                    l_cResult += RenderAdjustmentInfoViewerPage();
                }
            }
            else
            {
                l_cResult += new Result(this,
                                        ResultCodesApplet.NULLObject,
                                        ResultSeverity.Error,
                                        "NULL p_objAdjustmentKey in InfoPreviousButtonClicked().");
            }

            return l_cResult;
        }

        /// <summary>
        /// Called when the Approval History Tab is clicked
        /// </summary>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public Result OnClickApprovalHistoryTab()
        {
            // Collects the tab fill and the grid refill into one result.
            Result l_cResult = Result.Success;

            // Loads the approval history control into its tab for the current source. The grid
            // inside it is filled only if this succeeds.
            l_cResult += FillTab(
                    VContext.SourceID,
                    APPROVAL_HISTORY_TAB,
                    this.PagePath + ADJUSTMENT_APPROVAL_HISTORY_TAB_PAGE
                );

            if (l_cResult.IsSuccess)
            {
                // The adjustment comes from CompList, so the grid shows the record currently
                // loaded there.
                IAdjustment l_cAdjustment = CompList.GetByID(m_ADJUSTMENT) as IAdjustment;

                if (l_cAdjustment != null)
                {
                    // Fills the grid again each time the tab is clicked, in the same way the full
                    // render does.
                    l_cResult += ShowApprovalHistoryDetails(l_cAdjustment);
                }
                else
                {
                    // Reported only when the tab filled but the component is missing.
                    l_cResult += new Result(this,
                                            ResultCodesApplet.NULLComponent,
                                            ResultSeverity.Error,
                                            "NULL Adjustment object in COMPLIST in OnClickApprovalHistoryTab().");
                }
            }
            return l_cResult;
        }

        /// <summary>
        /// Called when the Adjustment Transactions Tab is clicked from InfoViewer of Adjustment
        /// </summary>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public Result OnClickAdjustmentTransactionsTab()
        {
            // Only loads the transactions control into its tab. This applet binds no data to it.
            return FillTab(
                        VContext.SourceID,
                        APPROVAL_TRANSACTIONS_TAB,
                        this.PagePath + ADJUSTMENT_TRANSACTIONS_TAB_PAGE
                    );
        }

        /// <summary>
        /// Called when the Packaged Adjustments Tab is clicked from InfoViewer of Adjustment
        /// </summary>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        public Result OnClickPackagedAdjustmentsTab()
        {
            // Only loads the packaged adjustments control into its tab, with no data binding in
            // this applet.
            return FillTab(
                        VContext.SourceID,
                        PACKAGED_ADJUSTMENTS_TAB,
                        this.PagePath + PACKAGED_ADJUSTMENTS_TAB_PAGE
                    );
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        ///  Create the Adjustment Approval History Data Table
        /// </summary>
        /// <param name="p_dtAdjustmentApproval">Data Table.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result CreateApprovalHistoryDataTable(DataTable p_dtAdjustmentApproval)
        {
            // Always returns success, because adding columns here reports nothing.
            Result l_cResult = Result.Success;
            // Column order matters: DataRowCollection.Add with an object array fills columns by
            // position. Each array in GetApprovalHistoryData must be status text, approval key,
            // person name, date, comment text and level name, in that order.
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcStatus", typeof(String)));
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcAdjustmentApprovalKey", typeof(Int32)));
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcStatusBy", typeof(String)));
            // The date column is typed DateTime, so the date values added in each row must convert
            // to DateTime.
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcStatusDate", typeof(DateTime)));
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcComments", typeof(String)));
            p_dtAdjustmentApproval.Columns.Add(new DataColumn("gcApprovalLevel", typeof(String)));

            return l_cResult;
        }

        /// <summary>
        /// Shows the Approval History details.
        /// </summary>
        /// <param name="p_objAdjustment">Adjustment business object.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result ShowApprovalHistoryDetails(IAdjustment p_objAdjustment)
        {
            // The list starts empty and is replaced by one of the two branches below.
            Result l_cResult = Result.Success;
            List<IAdjustmentApproval> l_lstAdjustmentApprovals = new List<IAdjustmentApproval>();
            // A child adjustment shows its parent adjustment's approvals rather than its own. Any
            // other adjustment shows its own.
            if (p_objAdjustment.IsChildAdjustment)
                l_lstAdjustmentApprovals = p_objAdjustment.ParentAdjustment.AdustmentApprovals.Cast<IAdjustmentApproval>().ToList();
            else
                l_lstAdjustmentApprovals = p_objAdjustment.AdustmentApprovals.Cast<IAdjustmentApproval>().ToList();
            // With zero approvals no table is built and neither the grid nor its state is touched,
            // so the grid keeps whatever rows it already had.
            if (l_lstAdjustmentApprovals.Count > 0)
            {
                // A new table is built on each call, so rows never carry over from an earlier
                // call.
                DataTable l_dtAdjustmentApprovals = new DataTable();

                // The columns must exist before any row is added below.
                l_cResult += CreateApprovalHistoryDataTable(l_dtAdjustmentApprovals);


                // Rows are added only if the column setup succeeded.
                if (l_cResult.IsSuccess)
                {
                    // Each approval adds at most one row. Statuses the switch does not handle add
                    // none.
                    foreach (IAdjustmentApproval l_cAdjApp in l_lstAdjustmentApprovals)
                    {
                        l_cResult += GetApprovalHistoryData(l_cAdjApp, l_dtAdjustmentApprovals);
                    }
                }

                // The grid is filled only if the table was built without error.
                if (l_cResult.IsSuccess)
                {
                    // The live grid control is preferred. When it cannot be found, the stored grid
                    // state found by a name lookup is filled instead.
                    Grid l_cGridControl = (Grid)FindControl(APPROVAL_HISTORY_GRID);
                    GridState l_cGridState = (GridState)GetControlValueContaining(APPROVAL_HISTORY_GRID);

                    // Nothing is filled when neither the control nor the state was found, and no
                    // error is added for that.
                    if (l_cGridState != null ||
                        l_cGridControl != null)
                    {
                        if (l_cGridControl != null)
                        {
                            l_cGridControl.AddData(l_dtAdjustmentApprovals, false);
                        }
                        else if (l_cGridState != null)
                        {
                            // The state is cleared before adding, so it holds only this table's
                            // rows.
                            l_cGridState.ClearData();
                            l_cGridState.AddData(l_dtAdjustmentApprovals, false);
                        }
                    }
                }
            }
            return l_cResult;
        }

        /// <summary>
        /// Gets the Adjustment Approval History Data.
        /// </summary>
        /// <param name="approval">Adjustment Approval business object.</param>
        /// <param name="p_dtAdjustmentApproval">Adjustment Approval Data Table.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result GetApprovalHistoryData(IAdjustmentApproval approval, DataTable p_dtAdjustmentApproval)
        {
            // Always returns success. Only rows are added here.
            Result l_cResult = Result.Success;

            // The status decides both the status caption and which person, date and comment fields
            // fill the row.
            switch (approval.Status)
            {
                // Approved rows use the approver's name, the approval date and the approval
                // comments.
                case ApprovalStatus.Approved:
                    p_dtAdjustmentApproval.Rows.Add(
                       new object[] {LoadLocalString("ApprovalStatusApproved"),
                            approval.AdjustmentApprovalKey,
                            approval.ApprovedBy.Name,
                            approval.ApprovalDateTime,
                            approval.ApprovalComments.Text,
                            approval.ApprovalLevel.ApprovalLevelName});
                    break;
                // Pre-approved rows keep the pre-approved caption in both branches but take their
                // people and dates from different fields.
                case ApprovalStatus.PreApproval:
                    // When the approver's name is blank or whitespace, the row uses the rejection
                    // name, date and comments instead.
                    if (!String.IsNullOrWhiteSpace(approval.ApprovedBy.Name))
                    {
                        p_dtAdjustmentApproval.Rows.Add(
                            new object[] {LoadLocalString("ApprovalStatusPreApproved"),
                            approval.AdjustmentApprovalKey,
                            approval.ApprovedBy.Name,
                            approval.ApprovalDateTime,
                            approval.ApprovalComments.Text,
                            approval.ApprovalLevel.ApprovalLevelName});
                    }
                    else
                    {
                        p_dtAdjustmentApproval.Rows.Add(
                            new object[] {LoadLocalString("ApprovalStatusPreApproved"),
                            approval.AdjustmentApprovalKey,
                            approval.RejectedBy.Name,
                            approval.RejectionDateTime,
                            approval.RejectionComments.Text,
                            approval.ApprovalLevel.ApprovalLevelName});
                    }
                    break;
                // Rejected rows use the rejecter's name, the rejection date and the rejection
                // comments.
                case ApprovalStatus.Rejected:
                    p_dtAdjustmentApproval.Rows.Add(
                    new object[] {LoadLocalString("ApprovalStatusRejected"),
                                approval.AdjustmentApprovalKey,
                                approval.RejectedBy.Name,
                                approval.RejectionDateTime,
                                approval.RejectionComments.Text,
                            approval.ApprovalLevel.ApprovalLevelName});
                    break;
                // Submitted rows use the submitter's name, the submission date and the submission
                // comments.
                case ApprovalStatus.Submitted:
                    p_dtAdjustmentApproval.Rows.Add(
                    new object[] {LoadLocalString("ApprovalStatusSubmitted"),
                                approval.AdjustmentApprovalKey,
                                approval.SubmittedBy.Name,
                                approval.SubmissionDateTime,
                                approval.SubmissionComments.Text,
                            approval.ApprovalLevel.ApprovalLevelName});
                    break;
                // Any other status adds no row, so that approval does not appear in the grid.
                default:
                    break;
            }

            return l_cResult;
        }

        /// <summary>
        /// Renders the Adjustment Infoviewer page.
        /// </summary>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result RenderAdjustmentInfoViewerPage()
        {
            // Shared by the initial load, next/previous navigation and the return from the parent
            // view, so all of them draw the same page.
            Result l_cResult = Result.Success;

            // Reads the current adjustment from CompList, whichever record was loaded last.
            IAdjustment l_cAdjustment = CompList.GetByID(m_ADJUSTMENT) as IAdjustment;

            if (l_cAdjustment != null)
            {
                // The information control is swapped in first. Only then are the dynamic controls
                // built, and they look up the gaAdjustmentInfo group area.
                l_cResult += this.SwapView(ADJUSTMENT_INFORMATION_UCC, PagePath + m_ADJUSTMENTINFORMATIONPage);

                if (l_cResult.IsSuccess)
                {
                    // The summary labels are built only when the swap succeeded.
                    l_cResult += RenderAdjustmentDynamicControls(l_cAdjustment);
                }

                //Approval History content is shown by default
                if (l_cResult.IsSuccess)
                {
                    // The approval history grid is filled on every render, without waiting for the
                    // tab to be clicked.
                    l_cResult += ShowApprovalHistoryDetails(l_cAdjustment);
                }

                // These tab commands are added whatever the earlier steps returned. A parent
                // adjustment shows the packaged adjustments tab and hides the transactions tab,
                // and any other adjustment gets the opposite.
                if (l_cAdjustment.IsParentAdjustment)
                {
                    l_cResult += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpAdjustmentDetails"), APPROVAL_TRANSACTIONS_TAB, false));
                    l_cResult += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpAdjustmentDetails"), PACKAGED_ADJUSTMENTS_TAB, true));
                }
                else
                {
                    l_cResult += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpAdjustmentDetails"), APPROVAL_TRANSACTIONS_TAB, true));
                    l_cResult += this.Page.AddCommand(new CmdShowTab(GetDecoratedName("tpAdjustmentDetails"), PACKAGED_ADJUSTMENTS_TAB, false));
                }
            }
            else
            {
                // A missing component skips the whole render, including the tab commands.
                l_cResult += new Result(this,
                                        ResultCodesApplet.NULLComponent,
                                        ResultSeverity.Error,
                                        "NULL Adjustment object in COMPLIST in RenderAdjustmentInfoviewerPage().");
            }

            return l_cResult;
        }

        /// <summary>
        /// Renders the Adjustment dynamic controls.
        /// </summary>
        /// <param name="p_objAdjustment">Adjustment business object.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result RenderAdjustmentDynamicControls(IAdjustment p_objAdjustment)
        {
            // Reports NOTFOUNDControl when the group area is absent. Otherwise it returns the
            // summary builder's result.
            Result l_cResult = Result.Success;

            // The group area is looked up by name. A missing area or one of another type ends as a
            // NOTFOUNDControl error.
            GroupArea l_cGroupArea = FindControl(ADJUSTMENT_INFO_GROUPAREA) as GroupArea;

            if (l_cGroupArea != null)
            {
                // The title shows the adjustment key, so key 1234 gives "ADJUSTMENT #1234". The
                // area's existing controls are cleared next, so a re-render after navigation
                // replaces the old labels instead of stacking new ones under them.
                l_cGroupArea.IconUrl = m_ADJUSTMENTIcon;
                l_cGroupArea.Title = "ADJUSTMENT #" + Converter.CastToInt(p_objAdjustment.AdjustmentKey);

                // Clear the controls in the group area
                l_cGroupArea.Controls.Clear();

                // Initialize DynamicGUI
                DynamicGUI l_csDynamicGui = new DynamicGUI(l_cGroupArea as Control);

                // The helper is tied to the cleared group area, and all labels below are added
                // into it.
                if (l_csDynamicGui != null)
                {
                    // Starts at the group area's root before the summary builder adds its first
                    // bullet.
                    l_csDynamicGui.SetToDefaultParent();

                    // The summary builder receives the helper and the adjustment and returns the
                    // combined result.
                    l_cResult += RenderAdjustmentsummaryInfo(l_csDynamicGui, p_objAdjustment);
                }
                else
                {
                    // Reported as NULLComponent, separate from the missing group area case below.
                    l_cResult += new Result(this,
                                            ResultCodesApplet.NULLComponent,
                                            ResultSeverity.Error,
                                            "DynamicGUI object is NULL in RenderAdjustmentDynamicControls().");
                }
            }
            else
            {
                // Uses NOTFOUNDControl, unlike the other errors here, because a control was not
                // found.
                l_cResult += new Result(this,
                                        ResultCodesApplet.NOTFOUNDControl,
                                        ResultSeverity.Error,
                                        "Parent GroupArea cannot be found in RenderAdjustmentDynamicControls().");
            }

            // Holds the summary builder's result or one of the two errors.
            return l_cResult;
        }


        /// <summary>
        /// Renders the Adjustment summary info.
        /// </summary>
        /// <param name="p_objDynamicGui">DynamicGUI object.</param>
        /// <param name="p_objAdjustment">Adjustment business object.</param>
        /// <returns>Result: If result is successful, Result.SUCCESS, otherwise a failure.</returns>
        private Result RenderAdjustmentsummaryInfo(DynamicGUI p_objDynamicGui, IAdjustment p_objAdjustment)
        {
            // Every bullet below follows the same order: go back to the default parent, add a text
            // template, make that template the parent, then add the label into it.
            Result l_cResult = Result.Success;

            //First lets determine certain key fields, to be used subsequently on the info viewer
            bool l_blnIsAdjustmentAPackage = p_objAdjustment.IsParentAdjustment;
            // Read once and used later to decide whether to add the parent-adjustment line at the
            // end.
            bool l_blnIsChildAdjustment = p_objAdjustment.IsChildAdjustment;

            //Load the amount field - text varies depending on positive or negative amount
            StringBuilder l_sbAmount = new StringBuilder();
            // Separates the amount, its type and the caption in the first line.
            const string l_cSpace = " ";

            // The amount is formatted as currency using the current culture.
            decimal l_decAdjustmentAmount = p_objAdjustment.Amount;
            // For an amount of 125 under an en-US culture, this part reads "$125.00".
            l_sbAmount.Append(l_decAdjustmentAmount.ToString("C"));
            // Adds a space after the amount, then the debit or credit text, then another space.
            l_sbAmount.Append(l_cSpace);
            // GetAmountType returns the debit text for zero or more and the credit text below
            // zero.
            l_sbAmount.Append(GetAmountType(l_decAdjustmentAmount));
            // The trailing space is added even when none of the three captions below applies.
            l_sbAmount.Append(l_cSpace);

            //If linked to a lineitem
            if (p_objAdjustment.LineItem.LineItemKey > 1)
            {
                // The checks run in order: line item first, then package, then account. A line
                // item key of 1 or less counts as no line item. The transaction designator is
                // passed for both caption arguments.
                l_sbAmount.Append(Strings.LoadLocalString("LINEITEMDynamicCaption", this, Converter.CastToString(p_objAdjustment.TransactionDesignator), Converter.CastToString(p_objAdjustment.TransactionDesignator)));
            }
            //If we have a parent adjustment, then this is a package including 2 to many adjusment types
            else if (p_objAdjustment.IsParentAdjustment)
            {
                // A parent adjustment with no line item gets the package caption, built from the
                // type code and description.
                l_sbAmount.Append(Strings.LoadLocalString("ADJUSTMENTPACKAGEDynamicCaption", this, Converter.CastToString(p_objAdjustment.AdjustmentTypeSetup.Code), Converter.CastToString(p_objAdjustment.AdjustmentTypeSetup.Description)));
            }
            else if (p_objAdjustment.Account.AccountKey > 1)
            {
                // Reached only when there is no line item and the adjustment is not a parent. An
                // account key of 1 or less leaves the amount line without a caption.
                l_sbAmount.Append(Strings.LoadLocalString("ADJUSTMENTDynamicCaption", this, Converter.CastToString(p_objAdjustment.AdjustmentTypeSetup.Code), Converter.CastToString(p_objAdjustment.AdjustmentTypeSetup.Description)));
            }

            // The amount line is the first bullet added under the group area's root.
            p_objDynamicGui.SetToDefaultParent();

            // Each template uses the "{0}" format, a width of 500 and the bullet image, and holds
            // one label.
            l_cResult += p_objDynamicGui.AddTextTemplate("ttAdjustmentAmount", "{0}", 500, true, "BulletImage.gif");

            // The label goes into the template only if the template was added.
            if (l_cResult.IsSuccess)
            {
                // Makes the new template the parent, so the amount label is placed inside it.
                p_objDynamicGui.SetParent("ttAdjustmentAmount");

                // Shows the text built above: amount, type and caption.
                l_cResult += p_objDynamicGui.AddLabel("lblAdjustmentDetail", l_sbAmount.ToString());
            }

            //Only do this if it is a package
            if (l_blnIsAdjustmentAPackage && l_cResult.IsSuccess)
            {
                // Groups the child adjustments by type code. Min over a group's codes returns that
                // same code, with Count and Sum beside it. Children coded A 10, A 5 and B -3 give
                // A with count 2 and total 15, then B with count 1 and total -3.
                var types = (from x in p_objAdjustment.ChildAdjustments.Cast<IAdjustment>()
                             group x by x.AdjustmentTypeSetup.Code into g
                             select new
                             {
                                 Type = g.Min(c => c.AdjustmentTypeSetup.Code),
                                 Count = g.Count(),
                                 Amount = g.Sum(t => t.Amount)
                             }
                            );
                // Numbers each group so its template and label names are unique, for example
                // ttTotalByType1 and lblTotalByType1.
                int l_iLcv = 0;
                string l_cTextTemplate, l_cLabel;

                // Groups come in the order their codes first appear among the child adjustments.
                foreach (var group in types)
                {
                    // The counter rises even for groups that are skipped, so a blank first code
                    // makes the first shown line ttTotalByType2.
                    l_iLcv++;
                    l_cTextTemplate = "ttTotalByType" + l_iLcv.ToString();
                    l_cLabel = "lblTotalByType" + l_iLcv.ToString();

                    // Groups with a blank or whitespace type code get no line.
                    if (!group.Type.IsNullOrWhitespace())
                    {
                        // Each total line starts again from the default parent.
                        p_objDynamicGui.SetToDefaultParent();

                        if (l_cResult.IsSuccess)
                        {
                            // Sets the new template's name as the parent before adding the
                            // template and its label in one call.
                            p_objDynamicGui.SetParent(l_cTextTemplate);
                            // The caption receives the count, the type code and the total
                            // formatted as currency.
                            l_cResult += p_objDynamicGui.AddTextTemplateAndLabel(l_cTextTemplate, l_cLabel, Strings.LoadLocalString("TotalByTypeDynamicCaption", this, group.Count.ToString(), group.Type, group.Amount.ToString("C")), 500, DynamicGUI.ControlIndentation.SameLabel);
                        }
                    }
                }
            }

            //Priority
            if (l_cResult.IsSuccess)
            {
                // The priority line appears only when the priority code is not blank.
                if (p_objAdjustment.Priority.Code.IsNullOrWhitespace() == false)
                {
                    p_objDynamicGui.SetToDefaultParent();

                    // Uses the same template settings as the amount line.
                    l_cResult += p_objDynamicGui.AddTextTemplate("ttPriority", "{0}", 500, true, "BulletImage.gif");

                    if (l_cResult.IsSuccess)
                    {
                        p_objDynamicGui.SetParent("ttPriority");
                        // Only the priority code is shown, not its description.
                        l_cResult += p_objDynamicGui.AddLabel("lblPriority", Strings.LoadLocalString("PRIORITYDynamicCaption", this, Converter.CastToString(p_objAdjustment.Priority.Code)));
                    }
                }
            }

            //Adjusted By
            if (l_cResult.IsSuccess)
            {
                // The adjusted-by line is always added, with no blank check.
                p_objDynamicGui.SetToDefaultParent();

                l_cResult += p_objDynamicGui.AddTextTemplate("ttAdjustedBy", "{0}", 500, true, "BulletImage.gif");

                if (l_cResult.IsSuccess)
                {
                    // The caption receives the adjuster's name and the adjustment date, each
                    // converted to text.
                    string l_cAdjustedBy = Strings.LoadLocalString("ADJUSTEDBYDynamicCaption", this,
                                                                    Converter.CastToString(p_objAdjustment.AdjustedBy.Name),
                                                                    Converter.CastToString(p_objAdjustment.AdjustmentDateTime));

                    p_objDynamicGui.SetParent("ttAdjustedBy");
                    l_cResult += p_objDynamicGui.AddLabel("lblAdjustedBy", l_cAdjustedBy);
                }
            }

            //Reason Code
            if (l_cResult.IsSuccess)
            {
                // The reason line appears only when the reason code is not blank.
                if (p_objAdjustment.Reason.Code.IsNullOrWhitespace() == false)
                {
                    p_objDynamicGui.SetToDefaultParent();

                    // The reason and comment templates use a width of 400 instead of 500.
                    l_cResult += p_objDynamicGui.AddTextTemplate("ttReason", "{0}", 400, true, "BulletImage.gif");

                    if (l_cResult.IsSuccess)
                    {
                        // The caption receives both the reason code and its description.
                        string l_cReasonLabel = Strings.LoadLocalString("REASONDynamicCaption", this
                                                                        , Converter.CastToString(p_objAdjustment.Reason.Code)
                                                                        , Converter.CastToString(p_objAdjustment.Reason.Description));

                        p_objDynamicGui.SetParent("ttReason");
                        l_cResult += p_objDynamicGui.AddLabel("lblReason", l_cReasonLabel);
                    }
                }
            }

            //Comments
            if (l_cResult.IsSuccess)
            {
                // The comment line appears only when the comment text is not blank.
                if (p_objAdjustment.Comments.Text.IsNullOrWhitespace() == false)
                {
                    p_objDynamicGui.SetToDefaultParent();

                    l_cResult += p_objDynamicGui.AddTextTemplate("ttComment", "{0}", 400, true, "BulletImage.gif");

                    if (l_cResult.IsSuccess)
                    {
                        // The full comment text is passed into the caption.
                        string l_cCommentLabel = Strings.LoadLocalString("COMMENTSDynamicCaption", this, Converter.CastToString(p_objAdjustment.Comments.Text));

                        p_objDynamicGui.SetParent("ttComment");
                        // Unlike the other labels, this one is added with two extra arguments: an
                        // empty string and true.
                        l_cResult += p_objDynamicGui.AddLabel("lblComment", l_cCommentLabel, "", true);
                    }
                }
            }

            //Refunded By
            if (l_cResult.IsSuccess)
            {
                // Refund lines appear only when the adjustment has at least one refund item.
                if (p_objAdjustment.RefundItems.Count > 0)
                {
                    p_objDynamicGui.SetToDefaultParent();

                    // All refund labels share this one template.
                    l_cResult += p_objDynamicGui.AddTextTemplate("ttRefund", "{0}", 500, true, "BulletImage.gif");

                    if (l_cResult.IsSuccess)
                    {
                        // The template stays the parent for the whole loop, so every refund label
                        // lands inside it.
                        p_objDynamicGui.SetParent("ttRefund");
                        // Numbers the refund labels lblRefund1, lblRefund2 and so on.
                        int l_iRefund = 0;

                        foreach (IRefundItem l_ciRefundItem in p_objAdjustment.RefundItems)
                        {
                            l_iRefund++;
                            // Reuses the amount builder after emptying it. The amount line above
                            // was already added, so clearing it here has no effect on that line.
                            l_sbAmount.Remove(0, l_sbAmount.Length);
                            // Each refund amount is followed directly by its caption, with no
                            // space between them.
                            l_sbAmount.Append(l_ciRefundItem.Amount.ToString("C"));
                            // The caption receives the refund date converted to text.
                            l_sbAmount.Append(Strings.LoadLocalString("REFUNDDynamicCaption", this, Converter.CastToString(l_ciRefundItem.Refund.RefundedDateTime)));

                            // Each refund gets its own label inside the shared template.
                            l_cResult += p_objDynamicGui.AddLabel("lblRefund" + l_iRefund.ToString(), l_sbAmount.ToString());
                        }
                    }
                }
            }

            //PREAPPROVAL OR APPROVED BY
            if (l_cResult.IsSuccess)
            {
                // A pending line is shown only when the status is Submitted or PreApproval and
                // advanced approval is required. Every other case shows the status line with the
                // status holder's name and date.
                if ((p_objAdjustment.Status == ApprovalStatus.Submitted || p_objAdjustment.Status == ApprovalStatus.PreApproval) &&
                                           p_objAdjustment.IsAdvancedApprovalRequired)
                {
                    p_objDynamicGui.SetToDefaultParent();

                    // In this branch the template is added before any success check, and only the
                    // label waits for one.
                    l_cResult += p_objDynamicGui.AddTextTemplate("ttPendingApprovalBy", "{0}", 500, true, "BulletImage.gif");
                    // The level's description is preferred, and its name is used when the
                    // description is blank.
                    string l_cPendingApproval = p_objAdjustment.ApprovalLevel.Description.IsNullOrWhitespace() ?
                                                                p_objAdjustment.ApprovalLevel.ApprovalLevelName :
                                                                p_objAdjustment.ApprovalLevel.Description;
                    // Makes the pending template the parent for the label that follows.
                    p_objDynamicGui.SetParent("ttPendingApprovalBy");
                    // The label is added only when the template was added.
                    if (l_cResult.IsSuccess)
                        l_cResult += p_objDynamicGui.AddLabel("lblPendingApprovalBy", LoadLocalString("PendingApprovalByDynamicCaption", l_cPendingApproval));
                }
                else
                {
                    // Every adjustment that is not pending advanced approval gets this line.
                    p_objDynamicGui.SetToDefaultParent();

                    // Uses the same template settings as the other bullets.
                    l_cResult += p_objDynamicGui.AddTextTemplate("ttApprovedBy", "{0}", 500, true, "BulletImage.gif");

                    if (l_cResult.IsSuccess)
                    {
                        // The caption receives the status, the status holder's name and the status
                        // date, each converted to text.
                        string l_cApprovedBy = Strings.LoadLocalString("APPROVEDBYDynamicCaption", this
                                                                        , Converter.CastToString(p_objAdjustment.Status)
                                                                        , Converter.CastToString(p_objAdjustment.StatusBy.Name)
                                                                        , Converter.CastToString(p_objAdjustment.StatusDateTime));

                        // Makes the approved template the parent for the label that follows.
                        p_objDynamicGui.SetParent("ttApprovedBy");
                        l_cResult += p_objDynamicGui.AddLabel("lblApprovedBy", l_cApprovedBy);
                    }
                }
            }

            // A child adjustment gets a final line that links to its parent adjustment.
            if (l_blnIsChildAdjustment && l_cResult.IsSuccess)
            {
                p_objDynamicGui.SetToDefaultParent();

                // The "{0}{1} {2}" format joins three labels: text before the amount, the parent's
                // amount, then a space and the text after it.
                l_cResult += p_objDynamicGui.AddTextTemplate("ttChildAdjustment", "{0}{1} {2}", 500, true, "BulletImage.gif");

                if (l_cResult.IsSuccess)
                {
                    // The parent is set again before each of the three labels, so all of them land
                    // inside this template.
                    p_objDynamicGui.SetParent("ttChildAdjustment");

                    // The text shown before the parent's amount.
                    l_cResult += p_objDynamicGui.AddLabel("lblChildAdjustmentPreAmtText", Strings.LoadLocalString("CHILDADJUSTMENTPREAMOUNTDynamicCaption", this));

                    if (l_cResult.IsSuccess)
                    {
                        p_objDynamicGui.SetParent("ttChildAdjustment");

                        // Shows the parent's amount, not this adjustment's. The label names
                        // OnClickChildAdjustment as its click handler.
                        l_cResult += p_objDynamicGui.AddLabel("lblChildAdjustmentAmt", p_objAdjustment.ParentAdjustment.Amount.ToString("C"), "OnClickChildAdjustment", true);
                    }

                    if (l_cResult.IsSuccess)
                    {
                        p_objDynamicGui.SetParent("ttChildAdjustment");

                        // The text shown after the parent's amount.
                        l_cResult += p_objDynamicGui.AddLabel("lblChildAdjustmentPostAmtText", Strings.LoadLocalString("CHILDADJUSTMENTPOSTAMOUNTDynamicCaption", this));
                    }
                }
            }
            // The first failed step stops the remaining bullets, because each later block checks
            // IsSuccess.
            return l_cResult;
        }

        /// <summary>
        /// Method called to viewing the Child Adjustment of this parent
        /// </summary>
        /// <returns>return value if this method was successful or not</returns>
        public Result OnClickChildAdjustment()
        {
            // Reports NULLObject when the component is missing, not NULLComponent.
            Result l_cResult = Result.Success;

            // The clicked amount belongs to the parent of the adjustment held here.
            IAdjustment l_cAdjustment = CompList.GetByID(m_ADJUSTMENT) as IAdjustment;

            if (l_cAdjustment != null)
            {
                // Opens another instance of this same applet with the parent's key.
                // OnChildAdjustmentClose runs when that instance closes.
                l_cResult += CallChildApplet(ADJUSTMENT_INFOVIEWER_MONIKER, new EventDelegate(OnChildAdjustmentClose), l_cAdjustment.ParentAdjustment.AdjustmentKey);
            }
            else
            {
                l_cResult += new Result(this,
                                        ResultCodesApplet.NULLObject,
                                        ResultSeverity.Error,
                                        "NULL Adjustment object in COMPLIST in OnClickChildAdjustment().");
            }

            return l_cResult;
        }

        /// <summary>
        /// Called When returning from a child applet , this method redraws the screen .
        /// </summary>
        /// <param name="p_objArgs">Arguments passed back from the child applet.</param>
        /// <returns>Return code from function.</returns>
        public Result OnChildAdjustmentClose(params object[] p_objArgs)
        {
            // Ignores the returned arguments and redraws from the adjustment still held in
            // CompList.
            return RenderAdjustmentInfoViewerPage();
        }

        /// <summary>
        /// Return the Amount Type
        /// </summary>
        /// <param name="p_Amount">Adjustment Amount</param>
        /// <returns></returns>
        private string GetAmountType(decimal p_Amount)
        {
            // Zero counts as a debit. Only negative amounts load the credit text.
            return Strings.LoadLocalString(p_Amount >= 0 ? "DEBITAmountType" : "CREDITAmountType", this);
        }
        #endregion Private Methods
    }
    #endregion Class Declarations
}
