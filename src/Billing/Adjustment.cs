namespace Welririx.Billing
{
    #region Using

    using System;
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Business;

    #endregion

    /// <summary>An adjustment: a row of the Adjustment table.</summary>
    public class Adjustment : BusinessComponent, IAdjustment
    {
        /// <summary>Initializes an adjustment, not loaded yet.</summary>
        public Adjustment() : base("Adjustment")
        {
        }

        /// <summary>Gets or sets the key.</summary>
        public int AdjustmentKey
        {
            get { return Key; }
            set { Key = value; }
        }

        /// <summary>Gets the amount.</summary>
        public decimal Amount { get { return Convert.ToDecimal(this["Amount"]); } }

        /// <summary>Gets the line item adjusted.</summary>
        public LineItem LineItem { get { return Component<LineItem>("LineItem"); } }

        /// <summary>Gets the account adjusted.</summary>
        public Account Account { get { return Component<Account>("Account"); } }

        /// <summary>Gets the line item setup of the adjustment type.</summary>
        public LineItemSetup AdjustmentTypeSetup { get { return Component<LineItemSetup>("AdjustmentTypeSetup"); } }

        /// <summary>Gets the transaction designator.</summary>
        public string TransactionDesignator { get { return Converter.CastToString(this["TransactionDesignator"]); } }

        /// <summary>Gets a value indicating whether it is a package: its adjustment count is more than one.</summary>
        public bool IsParentAdjustment { get { return Converter.CastToInt(this["AdjustmentCount"]) > 1; } }

        /// <summary>Gets a value indicating whether it belongs to a package: its parent adjustment is more than one.</summary>
        public bool IsChildAdjustment { get { return Converter.CastToInt(this["ParentAdjustment"]) > 1; } }

        /// <summary>Gets the package it belongs to.</summary>
        public IAdjustment ParentAdjustment { get { return Component<Adjustment>("ParentAdjustment"); } }

        /// <summary>Gets the adjustments of the package.</summary>
        public IList ChildAdjustments { get { return Components<Adjustment>("ParentAdjustment"); } }

        /// <summary>Gets the approvals.</summary>
        public IList AdustmentApprovals { get { return Components<AdjustmentApproval>("Adjustment"); } }

        /// <summary>Gets the refund items.</summary>
        public IList RefundItems { get { return Components<RefundItem>("Adjustment"); } }

        /// <summary>Gets the priority.</summary>
        public Priority Priority { get { return Component<Priority>("Priority"); } }

        /// <summary>Gets the reason.</summary>
        public Reason Reason { get { return Component<Reason>("Reason"); } }

        /// <summary>Gets the comments.</summary>
        public Comment Comments { get { return new Comment(this["Comments"]); } }

        /// <summary>Gets who made the adjustment.</summary>
        public User AdjustedBy { get { return Component<User>("AdjustedBy"); } }

        /// <summary>Gets when it was made.</summary>
        public DateTime? AdjustmentDateTime { get { return (DateTime?)this["AdjustmentDateTime"]; } }

        /// <summary>Gets the approval status.</summary>
        public ApprovalStatus Status { get { return (ApprovalStatus)Enum.Parse(typeof(ApprovalStatus), Converter.CastToString(this["Status"])); } }

        /// <summary>Gets who set the status.</summary>
        public User StatusBy { get { return Component<User>("StatusBy"); } }

        /// <summary>Gets when the status was set.</summary>
        public DateTime? StatusDateTime { get { return (DateTime?)this["StatusDateTime"]; } }

        /// <summary>Gets a value indicating whether an advanced approval is required.</summary>
        public bool IsAdvancedApprovalRequired { get { return true.Equals(this["IsAdvancedApprovalRequired"]); } }

        /// <summary>Gets the approval level it waits for.</summary>
        public ApprovalLevel ApprovalLevel { get { return Component<ApprovalLevel>("ApprovalLevel"); } }
    }

    /// <summary>One step of an adjustment's approval: a row of the AdjustmentApproval table.</summary>
    public class AdjustmentApproval : BusinessComponent, IAdjustmentApproval
    {
        /// <summary>Initializes an approval, not loaded yet.</summary>
        public AdjustmentApproval() : base("AdjustmentApproval")
        {
        }

        /// <summary>Gets the key.</summary>
        public int AdjustmentApprovalKey { get { return Key; } }

        /// <summary>Gets the status of the step.</summary>
        public ApprovalStatus Status { get { return (ApprovalStatus)Enum.Parse(typeof(ApprovalStatus), Converter.CastToString(this["Status"])); } }

        /// <summary>Gets the approval level.</summary>
        public ApprovalLevel ApprovalLevel { get { return Component<ApprovalLevel>("ApprovalLevel"); } }

        /// <summary>Gets who approved.</summary>
        public User ApprovedBy { get { return Component<User>("ApprovedBy"); } }

        /// <summary>Gets when it was approved.</summary>
        public DateTime? ApprovalDateTime { get { return (DateTime?)this["ApprovalDateTime"]; } }

        /// <summary>Gets the approval comments.</summary>
        public Comment ApprovalComments { get { return new Comment(this["ApprovalComments"]); } }

        /// <summary>Gets who rejected.</summary>
        public User RejectedBy { get { return Component<User>("RejectedBy"); } }

        /// <summary>Gets when it was rejected.</summary>
        public DateTime? RejectionDateTime { get { return (DateTime?)this["RejectionDateTime"]; } }

        /// <summary>Gets the rejection comments.</summary>
        public Comment RejectionComments { get { return new Comment(this["RejectionComments"]); } }

        /// <summary>Gets who submitted.</summary>
        public User SubmittedBy { get { return Component<User>("SubmittedBy"); } }

        /// <summary>Gets when it was submitted.</summary>
        public DateTime? SubmissionDateTime { get { return (DateTime?)this["SubmissionDateTime"]; } }

        /// <summary>Gets the submission comments.</summary>
        public Comment SubmissionComments { get { return new Comment(this["SubmissionComments"]); } }
    }

    /// <summary>The part of a refund that an adjustment pays: a row of the RefundItem table.</summary>
    public class RefundItem : BusinessComponent, IRefundItem
    {
        /// <summary>Initializes a refund item, not loaded yet.</summary>
        public RefundItem() : base("RefundItem")
        {
        }

        /// <summary>Gets the amount.</summary>
        public decimal Amount { get { return Convert.ToDecimal(this["Amount"]); } }

        /// <summary>Gets the refund.</summary>
        public Refund Refund { get { return Component<Refund>("Refund"); } }
    }
}
