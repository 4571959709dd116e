namespace Welririx.Billing
{
    #region Using

    using Welririx.Core;
    using Welririx.Search;

    #endregion

    /// <summary>
    /// Interface component of the AccountNumberPopup visual applet, view type of search.
    /// </summary>
    public class AccountNumberPopupApplet : SearchApplet
    {
        #region Private constants...
        private const string m_SVAccountNumber = "ACCOUNTNUMBER";

        private const string m_ACCOUNTNUMBERLOOKUPPage = "AccountNumberPopup.ascx";

        private const string m_ACCOUNTNUMBEREditBox = "SearchEdit_ebAccountNumber";
        #endregion

        #region Overrides

        /// <summary>Returns the URL of this visual applet.</summary>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_ACCOUNTNUMBERLOOKUPPage;
            }
        }
        #endregion

        #region Initializers

        /// <summary>Initializes the visual applet.</summary>
        /// <param name="p_sAccountNumber">The account number to search on.</param>
        /// <returns>The resulting code of the operation.</returns>
        public Result InitView(string p_sAccountNumber)
        {
            Result res = Result.Success;
            res += base.InitView(true, true, this.PageUrl);

            this.SaveStateValue(m_SVAccountNumber, p_sAccountNumber);

            return res;
        }
        #endregion
        #region Business...
        /// <summary>Called once the applet is loaded: puts the account number in the search field, then searches.</summary>
        /// <returns>The resulting code of the operation.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            res += SetControlValue(m_ACCOUNTNUMBEREditBox, GetStateValue(m_SVAccountNumber));
            if (res.IsSuccess)
            {
                res += base.InitialLoad();
            }
            return res;
        }
        #endregion
        #region Events
        /// <summary>Called when an account is selected.</summary>
        /// <returns>The resulting code of the operation.</returns>
        public Result OnSelectAccount()
        {
            Result res = Result.Success;
            res += base.SelectRecord();
            return res;
        }
        #endregion
    }
}
