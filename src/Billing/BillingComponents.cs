namespace Welririx.Billing
{
    #region Using

    using System;
    using Welririx.Core;
    using Welririx.Core.Business;

    #endregion

    /// <summary>A line item: a row of the LineItem table.</summary>
    public class LineItem : BusinessComponent
    {
        /// <summary>Initializes a line item, not loaded yet.</summary>
        public LineItem() : base("LineItem")
        {
        }

        /// <summary>Gets the key.</summary>
        public int LineItemKey { get { return Key; } }
    }

    /// <summary>An account: a row of the Account table.</summary>
    public class Account : BusinessComponent
    {
        /// <summary>Initializes an account, not loaded yet.</summary>
        public Account() : base("Account")
        {
        }

        /// <summary>Gets the key.</summary>
        public int AccountKey { get { return Key; } }
    }

    /// <summary>A row with a code and a description: the base of line item setups, reasons and priorities.</summary>
    public abstract class CodedComponent : BusinessComponent
    {
        /// <summary>Initializes a row of a table, not loaded yet.</summary>
        protected CodedComponent(string p_sTable) : base(p_sTable)
        {
        }

        /// <summary>Gets the code.</summary>
        public string Code { get { return Converter.CastToString(this["Code"]); } }

        /// <summary>Gets the description.</summary>
        public string Description { get { return Converter.CastToString(this["Description"]); } }
    }

    /// <summary>A line item setup, such as an adjustment type: a row of the LineItemSetup table.</summary>
    public class LineItemSetup : CodedComponent
    {
        /// <summary>Initializes a line item setup, not loaded yet.</summary>
        public LineItemSetup() : base("LineItemSetup")
        {
        }
    }

    /// <summary>A reason for an adjustment: a row of the Reason table.</summary>
    public class Reason : CodedComponent
    {
        /// <summary>Initializes a reason, not loaded yet.</summary>
        public Reason() : base("Reason")
        {
        }
    }

    /// <summary>A priority: a row of the Priority table.</summary>
    public class Priority : CodedComponent
    {
        /// <summary>Initializes a priority, not loaded yet.</summary>
        public Priority() : base("Priority")
        {
        }
    }

    /// <summary>A user of Billing: a row of the User table.</summary>
    public class User : BusinessComponent
    {
        /// <summary>Initializes a user, not loaded yet.</summary>
        public User() : base("User")
        {
        }

        /// <summary>Gets the name.</summary>
        public string Name { get { return Converter.CastToString(this["Name"]); } }
    }

    /// <summary>An approval level: a row of the ApprovalLevel table.</summary>
    public class ApprovalLevel : BusinessComponent
    {
        /// <summary>Initializes an approval level, not loaded yet.</summary>
        public ApprovalLevel() : base("ApprovalLevel")
        {
        }

        /// <summary>Gets the name.</summary>
        public string ApprovalLevelName { get { return Converter.CastToString(this["ApprovalLevelName"]); } }

        /// <summary>Gets the description.</summary>
        public string Description { get { return Converter.CastToString(this["Description"]); } }
    }

    /// <summary>A refund: a row of the Refund table.</summary>
    public class Refund : BusinessComponent
    {
        /// <summary>Initializes a refund, not loaded yet.</summary>
        public Refund() : base("Refund")
        {
        }

        /// <summary>Gets when it was refunded.</summary>
        public DateTime? RefundedDateTime { get { return (DateTime?)this["RefundedDateTime"]; } }
    }

    /// <summary>A comment.</summary>
    public class Comment
    {
        /// <summary>Initializes a comment.</summary>
        /// <param name="p_objText">Its text, or null.</param>
        public Comment(object p_objText)
        {
            Text = Converter.CastToString(p_objText);
        }

        /// <summary>Gets the text.</summary>
        public string Text { get; private set; }
    }
}
