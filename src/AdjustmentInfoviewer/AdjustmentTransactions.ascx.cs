namespace Welririx.Billing
{
    #region Using

    using System;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Net;
    using System.Web.UI;

    #endregion

    /// <summary>
    /// Interface component of the AdjustmentTransactions visual applet.
    /// </summary>
    public class AdjustmentTransactions : UserControl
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
}
