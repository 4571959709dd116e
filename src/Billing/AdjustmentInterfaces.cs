namespace Welririx.Billing
{
    #region Using

    using System;
    using System.Collections;
    using Welririx.Core;

    #endregion

    /// <summary>Where an adjustment stands in its approval.</summary>
    public enum ApprovalStatus
    {
        /// <summary>Submitted for approval.</summary>
        Submitted,

        /// <summary>Approved at a level below the last.</summary>
        PreApproval,

        /// <summary>Approved.</summary>
        Approved,

        /// <summary>Rejected.</summary>
        Rejected
    }

    /// <summary>The kinds of line item setup.</summary>
    public enum LineItemSetupTypeIndicator
    {
        /// <summary>An adjustment type.</summary>
        ADJUSTMENTTYPE
    }

    /// <summary>An adjustment of an account, a line item, or a package of adjustments.</summary>
    public interface IAdjustment
    {
        /// <summary>Gets or sets the key.</summary>
        int AdjustmentKey { get; set; }

        /// <summary>Gets the amount.</summary>
        decimal Amount { get; }

        /// <summary>Gets the line item adjusted.</summary>
        LineItem LineItem { get; }

        /// <summary>Gets the account adjusted.</summary>
        Account Account { get; }

        /// <summary>Gets the line item setup of the adjustment type.</summary>
        LineItemSetup AdjustmentTypeSetup { get; }

        /// <summary>Gets the transaction designator.</summary>
        string TransactionDesignator { get; }

        /// <summary>Gets a value indicating whether it is a package (more than one adjustment).</summary>
        bool IsParentAdjustment { get; }

        /// <summary>Gets a value indicating whether it belongs to a package.</summary>
        bool IsChildAdjustment { get; }

        /// <summary>Gets the package it belongs to.</summary>
        IAdjustment ParentAdjustment { get; }

        /// <summary>Gets the adjustments of the package.</summary>
        IList ChildAdjustments { get; }

        /// <summary>Gets the approvals.</summary>
        IList AdustmentApprovals { get; }

        /// <summary>Gets the refund items.</summary>
        IList RefundItems { get; }

        /// <summary>Gets the priority.</summary>
        Priority Priority { get; }

        /// <summary>Gets the reason.</summary>
        Reason Reason { get; }

        /// <summary>Gets the comments.</summary>
        Comment Comments { get; }

        /// <summary>Gets who made the adjustment.</summary>
        User AdjustedBy { get; }

        /// <summary>Gets when it was made.</summary>
        DateTime? AdjustmentDateTime { get; }

        /// <summary>Gets the approval status.</summary>
        ApprovalStatus Status { get; }

        /// <summary>Gets who set the status.</summary>
        User StatusBy { get; }

        /// <summary>Gets when the status was set.</summary>
        DateTime? StatusDateTime { get; }

        /// <summary>Gets a value indicating whether an advanced approval is required.</summary>
        bool IsAdvancedApprovalRequired { get; }

        /// <summary>Gets the approval level it waits for.</summary>
        ApprovalLevel ApprovalLevel { get; }

        /// <summary>Loads the adjustment of <see cref="AdjustmentKey"/>.</summary>
        /// <returns>The resulting code of the operation.</returns>
        Result LoadByKey();
    }

    /// <summary>One step of an adjustment's approval.</summary>
    public interface IAdjustmentApproval
    {
        /// <summary>Gets the key.</summary>
        int AdjustmentApprovalKey { get; }

        /// <summary>Gets the status of the step.</summary>
        ApprovalStatus Status { get; }

        /// <summary>Gets the approval level.</summary>
        ApprovalLevel ApprovalLevel { get; }

        /// <summary>Gets who approved.</summary>
        User ApprovedBy { get; }

        /// <summary>Gets when it was approved.</summary>
        DateTime? ApprovalDateTime { get; }

        /// <summary>Gets the approval comments.</summary>
        Comment ApprovalComments { get; }

        /// <summary>Gets who rejected.</summary>
        User RejectedBy { get; }

        /// <summary>Gets when it was rejected.</summary>
        DateTime? RejectionDateTime { get; }

        /// <summary>Gets the rejection comments.</summary>
        Comment RejectionComments { get; }

        /// <summary>Gets who submitted.</summary>
        User SubmittedBy { get; }

        /// <summary>Gets when it was submitted.</summary>
        DateTime? SubmissionDateTime { get; }

        /// <summary>Gets the submission comments.</summary>
        Comment SubmissionComments { get; }
    }

    /// <summary>The part of a refund that an adjustment pays.</summary>
    public interface IRefundItem
    {
        /// <summary>Gets the amount.</summary>
        decimal Amount { get; }

        /// <summary>Gets the refund.</summary>
        Refund Refund { get; }
    }
}
