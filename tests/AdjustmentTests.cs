/*
 * Drives the adjustment lookup and infoviewer applets through one shared AppletHost, and every
 * test runs its body inside Hosted.Host.Run. Each test opens an applet through the Open helper. It
 * then drives the applet by setting control values, raising named events or calling handlers
 * directly. Results are read back by helpers that flatten the first grid, the text templates, the
 * history cells or the queued page commands into string arrays, which are compared in order.
 * Commands empties the page's command queue as it reads, so each call sees only commands queued
 * since the previous one. Popup tests share one sequence: type, open, check the listing, select
 * the last row, then check that the child closed and the value came back.
 */
namespace Welririx.Billing.Tests
{
    #region Using

    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web.Configuration;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Net;
    using Xunit;

    #endregion

    /// <summary>The Billing adjustment applets, opened by the stand-in platform in ASP.NET over src/, on the tests' own rows.</summary>
    public class AdjustmentTests
    {
        /// <summary>
        /// Monikers handed to Applet.Open; m_KEY is the grid cell that Column reads to list
        /// adjustment keys.
        /// </summary>
        private const string m_LOOKUP = "Welririx.Billing.AdjustmentLookupApplet";
        private const string m_INFOVIEWER = "Welririx.Billing.AdjustmentInfoviewerApplet";
        private const string m_KEY = "Adjustment.AdjustmentKey";

        /// <summary>Job 1: the lookup opens for a user granted 34400, without the Billing Cycle of the refused licence.</summary>
        [Fact]
        public void LookupOpensWithoutTheBillingCycleOfTheRefusedLicence()
        {
            Hosted.Host.Run(_ =>
            {
                Applet l_cLookup = Open(m_LOOKUP);
                // Assert.Equal compares sequences, so both the order of the kind items and the
                // empty first entry must match exactly.
                Assert.Equal(new[] { "", "Account", "Line Item", "Package" }, ((DropDownBox)l_cLookup.FindControl("SearchCombo_ddAdjustment")).Items.Select(i => i.Text));
                // Only visible buttons are counted, so hidden buttons in the view do not matter,
                // but exactly one visible button must remain.
                Assert.Equal(new[] { "SearchSearchButton" }, l_cLookup.ViewControls().OfType<Button>().Where(b => b.Visible).Select(b => b.ID));
                Assert.True(((Button)l_cLookup.FindControl("SearchSearchButton")).ValidatesPageControls);
                // The billing cycle edit box still exists in the view but is hidden, while its
                // grid column is not created at all.
                Assert.False(l_cLookup.FindControl("SearchEdit_ebBillingCycle").Visible);
                Assert.Null(l_cLookup.FindControl("gcBillingCycle"));
                Applet l_cDenied;
                // The Result of this Open is not checked; the test only requires that a user built
                // from a different value ends up with no view.
                Applet.Open(new User("34401"), out l_cDenied, m_LOOKUP);
                Assert.Null(l_cDenied.View);
            });
        }

        /// <summary>Job 2: the search by kind and status.</summary>
        [Fact]
        public void LookupSearchesByKindAndStatus()
        {
            // With the account empty, only kind and status filter, and exactly key 2 must come
            // back.
            Hosted.Host.Run(_ => Assert.Equal(new[] { "2" }, Column(Search("ACCOUNT", "Approved", ""), m_KEY)));
        }

        /// <summary>The kind clauses against empty, 1 and larger ParentAdjustment and AdjustmentCount; a filled field narrows them.</summary>
        [Fact]
        public void SearchClausesSelectEachKindAndAFilledFieldNarrowsThem()
        {
            Hosted.Host.Run(_ =>
            {
                // Keys are read from the result grid in row order, so each expected array also
                // fixes the order.
                Assert.Equal(new[] { "2", "3" }, Column(Search("ACCOUNT", "", ""), m_KEY));
                Assert.Equal(new[] { "4", "9" }, Column(Search("LINEITEM", "", ""), m_KEY));
                Assert.Equal(new[] { "5" }, Column(Search("PACKAGE", "", ""), m_KEY));
                // Filling the account with 200 narrows the ACCOUNT result from keys 2 and 3 to key
                // 3 alone.
                Assert.Equal(new[] { "3" }, Column(Search("ACCOUNT", "", "200"), m_KEY));
            });
        }

        /// <summary>Job 3: the account popup.</summary>
        [Fact]
        public void AccountPopupPutsTheSelectedNumberIntoTheLookup()
        {
            // With nothing typed, the popup lists accounts 100 and 200; the round trip selects the
            // last row, so ebAccount must end up holding 200.
            Hosted.Host.Run(_ => PopupRoundTrip("ebAccount", "", "OnClickAccountPopup", "Account.Number", new[] { "100", "200" }, "OnSelectAccount"));
        }

        /// <summary>Job 4: the line item popup, opened with the typed key.</summary>
        [Fact]
        public void LineItemPopupPutsTheSelectedLineItemIntoTheLookup()
        {
            // Typing 3 first restricts the popup to that key, so a single row is listed, selected
            // and written back.
            Hosted.Host.Run(_ => PopupRoundTrip("ebLineItem", "3", "OnClickLineItemPopup", "Adjustment.LineItem.LineItemKey", new[] { "3" }, "OnSelectLineItem"));
        }

        /// <summary>Job 5: the adjustment type popup lists the setups of that type only.</summary>
        [Fact]
        public void AdjustmentTypePopupPutsTheSelectedCodeIntoTheLookup()
        {
            Hosted.Host.Run(_ => PopupRoundTrip("ebAdjustmentType", "", "OnClickAdjustmentTypePopup", "LineItemSetup.Code", new[] { "CRD", "FEE" }, "OnSelectLineItemSetup"));
        }

        /// <summary>Key 0 lists every line item adjustment; with no key left in state the popup gives the code's error.</summary>
        [Fact]
        public void LineItemPopupListsEveryLineItemForKeyZeroAndFailsWithNoKeyInState()
        {
            Hosted.Host.Run(_ =>
            {
                AdjustmentLookupApplet l_cLookup = (AdjustmentLookupApplet)Open(m_LOOKUP);
                // Key 0 is typed so that the popup lists both line item adjustments, keys 2 and 3,
                // rather than one.
                l_cLookup.SetControlValueContaining("ebLineItem", "0");
                Assert.True(l_cLookup.OnClickLineItemPopup().IsSuccess);
                Assert.Equal(new[] { "2", "3" }, Column(l_cLookup.Child, "Adjustment.LineItem.LineItemKey"));
                // InitialLoad is non-public, so it is called through reflection on the open popup,
                // and the text of the Result it returns must name the null key.
                MethodInfo l_miInitialLoad = typeof(AdjustmentLineItemPopupApplet).GetMethod("InitialLoad", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Contains("NULL objLineItemKey", l_miInitialLoad.Invoke(l_cLookup.Child, null).ToString());
            });
        }

        /// <summary>Job 6: the infoviewer renders a line item adjustment; without adjustment actions it opens no window.</summary>
        [Fact]
        public void InfoviewerRendersTheAdjustment()
        {
            Hosted.Host.Run(_ =>
            {
                // The adjustment key 4 travels through the params arguments of Open.
                Applet l_cViewer = Open(m_INFOVIEWER, 4);
                Assert.Equal("ADJUSTMENT #4", ((GroupArea)l_cViewer.FindControl("gaAdjustmentInfo")).Title);
                // Lines returns every TextTemplate's text in view order, so one extra or missing
                // line fails the comparison.
                Assert.Equal(new[] { "$9.00 debit on line item INV9", "Adjusted by Ben on ", "$9.00 refunded on ", "Pending approval by Level one" }, Lines(l_cViewer));
                Assert.Equal(new[] { "Submitted Ben pls" }, History(l_cViewer));
                // Finding lblRefund2 through the tooltip's naming container requires both controls
                // to share that container.
                Assert.NotNull(l_cViewer.FindControl("ttRefund").NamingContainer.FindControl("lblRefund2"));
                // Commands strips the show-tab prefix and leaves the page id plus show or hide:
                // this adjustment shows transactions and hides packaged adjustments.
                Assert.Equal(new[] { "tPageAdjustmentTransactions show", "tPagePackagedAdjustments hide" }, Commands(l_cViewer));
                Applet l_cDenied;
                // Here Open must succeed, yet this user still gets no view.
                Assert.True(Applet.Open(new User("34400"), out l_cDenied, m_INFOVIEWER, 4).IsSuccess);
                Assert.Null(l_cDenied.View);
            });
        }

        /// <summary>Credit and debit, the account and package captions, a package's totals by type and tabs, approved against pending.</summary>
        [Fact]
        public void SummaryFollowsTheAmountTheKindAndTheStatus()
        {
            Hosted.Host.Run(_ =>
            {
                InfoViewerApplet l_cViewer = (InfoViewerApplet)Open(m_INFOVIEWER, 2);
                Assert.Equal(new[] { "($5.00) credit on the account, type CRD - Credit", "Adjusted by Ann on ", "Approved by Ben on " }, Lines(l_cViewer));
                // Called only to empty the queue filled by the first render, so the later check
                // sees only the commands from stepping to key 5.
                Commands(l_cViewer);
                // The handler is called directly with key 5, and the viewer renders that
                // adjustment in place.
                l_cViewer.InfoNextButtonClicked(5, false);
                // The per-type totals, two CRD for ($15.00) and one FEE for ($15.00), add up to
                // the ($30.00) on the first line.
                Assert.Equal(new[] { "($30.00) credit package of adjustments, type FEE - Fee", "2 x CRD: ($15.00)", "1 x FEE: ($15.00)", "Adjusted by Ann on ", "Pending approval by L2" }, Lines(l_cViewer));
                Assert.Equal(new[] { "tPageAdjustmentTransactions hide", "tPagePackagedAdjustments show" }, Commands(l_cViewer));
            });
        }

        /// <summary>Each approval status, both pre-approval branches, and a child showing its package's approvals.</summary>
        [Fact]
        public void ApprovalHistoryShowsEveryStatus()
        {
            Hosted.Host.Run(_ =>
            {
                InfoViewerApplet l_cViewer = (InfoViewerApplet)Open(m_INFOVIEWER, 2);
                Assert.Equal(new[] { "Approved Ann ok" }, History(l_cViewer));
                // The same viewer is reused, so the history grid must be rebuilt for each newly
                // loaded key.
                l_cViewer.InfoNextButtonClicked(9, false);
                Assert.Equal(new[] { "Rejected Ann dup" }, History(l_cViewer));
                l_cViewer.InfoNextButtonClicked(6, false);
                // Key 6 shows two pre-approval rows, the same rows the tab test expects for key 5.
                Assert.Equal(new[] { "Pre-approved Ann yes", "Pre-approved Ben no" }, History(l_cViewer));
            });
        }

        /// <summary>Job 7: next and previous render the key that the platform loads.</summary>
        [Fact]
        public void InfoviewerStepsToTheNextAndPreviousAdjustment()
        {
            Hosted.Host.Run(_ =>
            {
                InfoViewerApplet l_cViewer = (InfoViewerApplet)Open(m_INFOVIEWER, 3);
                // The viewer renders whatever key is passed in, here 4 after 3, and the title
                // confirms it.
                Assert.True(l_cViewer.InfoNextButtonClicked(4, false).IsSuccess);
                Assert.Equal("ADJUSTMENT #4", ((GroupArea)l_cViewer.FindControl("gaAdjustmentInfo")).Title);
                Assert.True(l_cViewer.InfoPreviousButtonClicked(2, false).IsSuccess);
                Assert.Equal("ADJUSTMENT #2", ((GroupArea)l_cViewer.FindControl("gaAdjustmentInfo")).Title);
            });
        }

        /// <summary>A null key to next or previous gives the code's error.</summary>
        [Fact]
        public void NullKeyToNextOrPreviousIsAnError()
        {
            Hosted.Host.Run(_ =>
            {
                InfoViewerApplet l_cViewer = (InfoViewerApplet)Open(m_INFOVIEWER, 3);
                // The Result text carries both the parameter name and the method name, so each
                // call is checked for its own message.
                Assert.Contains("NULL p_objAdjustmentKey in InfoNextButtonClicked()", l_cViewer.InfoNextButtonClicked(null, false).ToString());
                Assert.Contains("NULL p_objAdjustmentKey in InfoPreviousButtonClicked()", l_cViewer.InfoPreviousButtonClicked(null, false).ToString());
            });
        }

        /// <summary>Job 8: each tab loads its view into its tab page; the approval history tab fills its grid again.</summary>
        [Fact]
        public void TabsLoadTheirViews()
        {
            Hosted.Host.Run(_ =>
            {
                Applet l_cViewer = Open(m_INFOVIEWER, 5);
                // RaiseEvent names the tab panel and the handler, and each handler leaves its user
                // control as the first child of its tab page.
                Assert.True(l_cViewer.RaiseEvent("tpAdjustmentDetails", "OnClickAdjustmentTransactionsTab").IsSuccess);
                Assert.IsAssignableFrom<AdjustmentTransactions>(l_cViewer.FindControl("tPageAdjustmentTransactions").Controls[0]);
                Assert.True(l_cViewer.RaiseEvent("tpAdjustmentDetails", "OnClickPackagedAdjustmentsTab").IsSuccess);
                Assert.IsAssignableFrom<PackagedAdjustments>(l_cViewer.FindControl("tPagePackagedAdjustments").Controls[0]);
                // The grid is captured before the history tab is clicked, so NotSame proves that
                // the handler built a new grid rather than refilling this one.
                Grid l_cFirstHistory = (Grid)l_cViewer.FindControl("grdApprovalHistory");
                Assert.True(l_cViewer.RaiseEvent("tpAdjustmentDetails", "OnClickApprovalHistoryTab").IsSuccess);
                Assert.NotSame(l_cFirstHistory, l_cViewer.FindControl("grdApprovalHistory"));
                Assert.Equal(new[] { "Pre-approved Ann yes", "Pre-approved Ben no" }, History(l_cViewer));
            });
        }

        /// <summary>Job 9: a child's link opens its package; closing that window renders the child again.</summary>
        [Fact]
        public void ChildLinkOpensThePackageAndClosingRendersAgain()
        {
            Hosted.Host.Run(_ =>
            {
                Applet l_cViewer = Open(m_INFOVIEWER, 6);
                // Empties the queue left by opening, so the count after closing covers only the
                // render that follows the close.
                Commands(l_cViewer);
                System.Web.UI.WebControls.Label l_cLink = (System.Web.UI.WebControls.Label)l_cViewer.FindControl("lblChildAdjustmentAmt");
                Assert.Equal("($30.00)", l_cLink.Text);
                // The label's onclick attribute holds the handler name, which is raised with the
                // label's own id as the sender.
                Assert.True(l_cViewer.RaiseEvent(l_cLink.ID, l_cLink.Attributes["onclick"]).IsSuccess);
                Assert.Equal("ADJUSTMENT #5", ((GroupArea)l_cViewer.Child.FindControl("gaAdjustmentInfo")).Title);
                Assert.True(l_cViewer.Child.CloseWindow().IsSuccess);
                Assert.Null(l_cViewer.Child);
                // Rendering the child again queues the same two tab commands as the first render.
                Assert.Equal(2, Commands(l_cViewer).Length);
            });
        }

        /// <summary>
        /// Opens a moniker for a user built from the GrantedItems app setting and fails the test
        /// with the Result's text if opening did not succeed, so callers always receive an opened
        /// applet.
        /// </summary>
        private static Applet Open(string p_sMoniker, params object[] p_objArgs)
        {
            Applet l_cApplet;
            Result res = Applet.Open(new User(WebConfigurationManager.AppSettings["GrantedItems"]), out l_cApplet, p_sMoniker, p_objArgs);
            Assert.True(res.IsSuccess, res.ToString());
            return l_cApplet;
        }

        /// <summary>
        /// Opens a fresh lookup, fills kind, status and account, and runs Search, failing the test
        /// on an unsuccessful Result; callers pass empty strings for fields they leave open.
        /// </summary>
        private static AdjustmentLookupApplet Search(string p_sKind, string p_sStatus, string p_sAccount)
        {
            AdjustmentLookupApplet l_cLookup = (AdjustmentLookupApplet)Open(m_LOOKUP);
            l_cLookup.SetControlValueContaining("ddAdjustment", p_sKind);
            l_cLookup.SetControlValueContaining("ddAdjustmentStatus", p_sStatus);
            l_cLookup.SetControlValueContaining("ebAccount", p_sAccount);
            Result res = l_cLookup.Search();
            Assert.True(res.IsSuccess, res.ToString());
            return l_cLookup;
        }

        /// <summary>
        /// p_sField is both the event sender and the field that must receive the value; p_sListed
        /// is the full expected listing, and its last entry is the value expected back.
        /// </summary>
        private static void PopupRoundTrip(string p_sField, string p_sTyped, string p_sOpen, string p_sCell, string[] p_sListed, string p_sSelect)
        {
            Applet l_cLookup = Open(m_LOOKUP);
            l_cLookup.SetControlValueContaining(p_sField, p_sTyped);
            Assert.True(l_cLookup.RaiseEvent(p_sField, p_sOpen).IsSuccess);
            Applet l_cPopup = l_cLookup.Child;
            Assert.Equal(p_sListed, Column(l_cPopup, p_sCell));
            // Selecting the last row of the first grid ties the expected value to
            // p_sListed.Last().
            l_cPopup.ViewControls().OfType<Grid>().First().State.Rows.Last().Selected = true;
            // The select event is raised with no sender id, as from the popup itself.
            Assert.True(l_cPopup.RaiseEvent(null, p_sSelect).IsSuccess);
            Assert.Null(l_cLookup.Child);
            Assert.Equal(p_sListed.Last(), l_cLookup.GetControlValueContaining(p_sField));
            // Single requires exactly one queued command, which returns focus to the field.
            Assert.Equal("CmdSetFocus " + p_sField, l_cLookup.Page.Commands.Single().ToString());
        }

        private static string[] Column(Applet p_cApplet, string p_sCell)
        {
            // Reads only the first grid in the view and turns each cell value into a string with
            // Converter.CastToString for comparison.
            return p_cApplet.ViewControls().OfType<Grid>().First().State.Rows.Select(r => Converter.CastToString(r.Cells[p_sCell].Value)).ToArray();
        }

        private static string[] Lines(Applet p_cApplet)
        {
            return p_cApplet.ViewControls().OfType<TextTemplate>().Select(t => t.Text).ToArray();
        }

        private static string[] History(Applet p_cApplet)
        {
            // The three cells are joined with single spaces, and a null cell adds nothing between
            // them, so an empty comment leaves a trailing space.
            return p_cApplet.ViewControls().OfType<Grid>().First().State.Rows.Select(r => r.Cells["gcStatus"].Value + " " + r.Cells["gcStatusBy"].Value + " " + r.Cells["gcComments"].Value).ToArray();
        }

        private static string[] Commands(Applet p_cApplet)
        {
            // The prefix is stripped so that expected values need only the page id and show or
            // hide; the queue is then cleared, so each command is reported once.
            string[] l_sCommands = p_cApplet.Page.Commands.Select(c => c.ToString().Replace("CmdShowTab tpAdjustmentDetails ", "")).ToArray();
            p_cApplet.Page.Commands.Clear();
            return l_sCommands;
        }

        /// <summary>The ASP.NET application domain, started once for the run, in the test runner's domain only.</summary>
        private static class Hosted
        {
            /// <summary>The host, over the tests' rows.</summary>
            internal static readonly AppletHost Host = AppletHost.Start(Path.Combine(Path.GetDirectoryName(new Uri(typeof(Hosted).Assembly.CodeBase).LocalPath), "TestBilling.xml"));
        }
    }
}
