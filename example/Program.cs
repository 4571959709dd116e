// The platform's part, as a short program: it starts ASP.NET over src/ with a data file, opens the Billing applets
// as the user of web.config's GrantedItems, clicks as a user would, and prints what each screen shows as text.
namespace Welririx.Billing.Example
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Configuration;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Search;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Net;

    #endregion

    /// <summary>Opens the Billing applets and prints their screens.</summary>
    public static class Program
    {
        private const string m_USAGE = "usage: Welririx.Billing.Example.exe [--data FILE] lookup | search [FIELD=VALUE...] | popup account|lineitem|type VALUE ROW"
            + " | infoviewer KEY [next KEY] [previous KEY] [tab approval|transactions|packaged] [child]";

        /// <summary>Each popup: the lookup's field, the event that opens the popup, the popup's select event.</summary>
        private static readonly Dictionary<string, string[]> m_dicPopups = new Dictionary<string, string[]>
        {
            { "account", new[] { "ebAccount", "OnClickAccountPopup", "OnSelectAccount" } },
            { "lineitem", new[] { "ebLineItem", "OnClickLineItemPopup", "OnSelectLineItem" } },
            { "type", new[] { "ebAdjustmentType", "OnClickAdjustmentTypePopup", "OnSelectLineItemSetup" } }
        };

        /// <summary>The infoviewer's tabs and their click events.</summary>
        private static readonly Dictionary<string, string> m_dicTabs = new Dictionary<string, string>
        {
            { "approval", "OnClickApprovalHistoryTab" },
            { "transactions", "OnClickAdjustmentTransactionsTab" },
            { "packaged", "OnClickPackagedAdjustmentsTab" }
        };

        /// <summary>Runs one command.</summary>
        /// <param name="p_sArgs">The command line.</param>
        /// <returns>0, or 2 for a wrong command line.</returns>
        public static int Main(string[] p_sArgs)
        {
            // --data is read only when it is the first word and has a value after it. For example,
            // "--data rows.xml search ebCode=A" gives the file rows.xml and a command starting at
            // "search". A lone "--data" becomes the command word itself, fails the check below and
            // prints the usage.
            string l_sDataFile = p_sArgs.Length > 1 && p_sArgs[0] == "--data" ? p_sArgs[1] : null;
            string[] l_sCommand = p_sArgs.Skip(l_sDataFile == null ? 0 : 2).ToArray();
            // Only the command word is checked here; the words after it are read by Execute as
            // given.
            if (l_sCommand.Length == 0 || !new[] { "lookup", "search", "popup", "infoviewer" }.Contains(l_sCommand[0]))
            {
                Console.Error.WriteLine(m_USAGE);
                return 2;
            }
            // The exit code is 0 whatever the applets return; an unsuccessful Result shows up only
            // in the printed screens.
            AppletHost.Start(l_sDataFile).Run(Execute, l_sCommand);
            return 0;
        }

        private static void Execute(string[] p_sCommand)
        {
            User l_cUser = new User(WebConfigurationManager.AppSettings["GrantedItems"]);
            Applet l_cApplet;
            // For infoviewer the second word is parsed as the adjustment key. Every other command
            // opens the lookup applet, and later steps add their results to res with +=.
            Result res = p_sCommand[0] == "infoviewer"
                ? Applet.Open(l_cUser, out l_cApplet, "Welririx.Billing.AdjustmentInfoviewerApplet", int.Parse(p_sCommand[1]))
                : Applet.Open(l_cUser, out l_cApplet, "Welririx.Billing.AdjustmentLookupApplet");
            if (p_sCommand[0] == "search")
            {
                // Each FIELD=VALUE is split on '=' and only the first two parts are used. So
                // "ebCode=A=B" sets ebCode with the value "A".
                foreach (string[] l_sField in p_sCommand.Skip(1).Select(f => f.Split('=')))
                {
                    res += l_cApplet.SetControlValueContaining(l_sField[0], l_sField[1]);
                }
                // The lookup applet is cast to SearchApplet so the search runs once, after all the
                // fields are set.
                res += ((SearchApplet)l_cApplet).Search();
            }
            if (p_sCommand[0] == "popup")
            {
                // The popup kind picks the field, the open event and the select event. For
                // example, "popup account 1234 2" fills ebAccount with 1234, raises
                // OnClickAccountPopup, shows the popup, selects its second row and raises
                // OnSelectAccount.
                string[] l_sPopup = m_dicPopups[p_sCommand[1]];
                res += l_cApplet.SetControlValueContaining(l_sPopup[0], p_sCommand[2]);
                res += l_cApplet.RaiseEvent(l_sPopup[0], l_sPopup[1]);
                // The popup is taken from Child after the open event, and it is shown before the
                // selection so its rows can be read.
                Applet l_cPopup = l_cApplet.Child;
                Show(res, l_cPopup);
                // ROW counts from one, matching the numbers Describe prints, so 2 selects Rows[1]
                // of the popup's first grid.
                l_cPopup.ViewControls().OfType<Grid>().First().State.Rows[int.Parse(p_sCommand[3]) - 1].Selected = true;
                // res is replaced rather than added to, because the earlier results were already
                // printed with the popup.
                res = l_cPopup.RaiseEvent(null, l_sPopup[2]);
            }
            Show(res, l_cApplet);
            InfoViewerApplet l_cViewer = l_cApplet as InfoViewerApplet;
            // Steps start at index 2, after "infoviewer" and the key. The loop runs only when the
            // opened applet is an InfoViewerApplet.
            for (int l_iStep = 2; l_cViewer != null && l_iStep < p_sCommand.Length; l_iStep++)
            {
                Console.WriteLine("> " + p_sCommand[l_iStep]);
                switch (p_sCommand[l_iStep])
                {
                    case "next":
                        // ++l_iStep consumes the step's argument. For example, in "infoviewer 7
                        // next 8 tab approval" the step words are read at indexes 2 and 4. Unknown
                        // words are echoed and skipped.
                        Show(l_cViewer.InfoNextButtonClicked(p_sCommand[++l_iStep], false), l_cViewer);
                        break;
                    case "previous":
                        Show(l_cViewer.InfoPreviousButtonClicked(p_sCommand[++l_iStep], false), l_cViewer);
                        break;
                    case "tab":
                        Show(l_cViewer.RaiseEvent("tpAdjustmentDetails", m_dicTabs[p_sCommand[++l_iStep]]), l_cViewer);
                        break;
                    case "child":
                        // The child link is a label whose onclick attribute holds the event to
                        // raise. The child screen is shown, then closed, and the viewer is shown
                        // again.
                        Label l_cLink = (Label)l_cViewer.FindControl("lblChildAdjustmentAmt");
                        Show(l_cViewer.RaiseEvent(l_cLink.ID, l_cLink.Attributes["onclick"]), l_cViewer.Child);
                        Console.WriteLine("> close");
                        Show(l_cViewer.Child.CloseWindow(), l_cViewer);
                        break;
                }
            }
        }

        /// <summary>Prints an applet's screen: its fields, drop-downs, buttons, grids, lines of text, views and queued commands.</summary>
        private static void Show(Result p_cResult, Applet p_cApplet)
        {
            Console.WriteLine("=== " + p_cApplet.GetType().Name + (p_cApplet.View == null ? " (no view)" : ""));
            if (!p_cResult.IsSuccess)
            {
                Console.WriteLine(p_cResult);
            }
            // Describe returns null for control types it does not handle, and those are dropped.
            foreach (string l_sLine in p_cApplet.ViewControls().Select(Describe).Where(l => l != null))
            {
                Console.WriteLine(l_sLine);
            }
            // Page can be null. Its commands are printed and then cleared, so the next Show lists
            // only commands queued after this one.
            foreach (object l_objCommand in p_cApplet.Page == null ? new List<object>() : p_cApplet.Page.Commands)
            {
                Console.WriteLine("command: " + l_objCommand);
            }
            p_cApplet.Page?.Commands.Clear();
        }

        private static string Describe(Control p_cControl)
        {
            // The hidden mark is added only to edit boxes and buttons; the other controls are
            // described whether visible or not.
            string l_sHidden = p_cControl.Visible ? "" : " (hidden)";
            // Cases are tried in order, so a control matching an earlier type is described by that
            // case.
            switch (p_cControl)
            {
                case GroupArea l_cArea:
                    return "[" + l_cArea.Title + "]";
                case EditBox l_cEdit:
                    return l_cEdit.ID + " = " + l_cEdit.Text + l_sHidden;
                case DropDownBox l_cDropDown:
                    return l_cDropDown.ID + " = " + l_cDropDown.SelectedValue + "  items: " + string.Join(" | ", l_cDropDown.Items.Select(i => i.Text));
                case Welririx.UI.Web.Controls.Button l_cButton:
                    return "button " + l_cButton.ID + l_sHidden + (l_cButton.ValidatesPageControls ? " (validates the page)" : "");
                case Grid l_cGrid:
                    // Rows are numbered from 1 on their own lines, which gives the ROW value the
                    // popup command expects.
                    return "grid " + l_cGrid.ID + ": " + string.Join(" | ", l_cGrid.Columns.OfType<GridColumn>().Select(c => c.Caption)) + " (" + l_cGrid.State.Rows.Count + " rows)"
                        + string.Concat(l_cGrid.State.Rows.Select((r, i) => Environment.NewLine + "  " + (i + 1) + ": " + string.Join(" | ", r.Cells.Values.Select(c => c.Value))));
                case TextTemplate l_cText:
                    // Each label with an onclick attribute is listed, which shows the ID and event
                    // that the child step raises.
                    return "* " + l_cText.Text + string.Concat(l_cText.Controls.OfType<Label>().Where(l => l.Attributes["onclick"] != null).Select(l => "  [link " + l.ID + " -> " + l.Attributes["onclick"] + "]"));
                case UserControl l_cView:
                    return "view " + l_cView.AppRelativeVirtualPath;
                case Panel l_cPanel:
                    // The tooltip is appended only when it is not empty.
                    return "panel " + l_cPanel.ID + (l_cPanel.ToolTip.Length > 0 ? " (" + l_cPanel.ToolTip + ")" : "");
                default:
                    return null;
            }
        }
    }
}
