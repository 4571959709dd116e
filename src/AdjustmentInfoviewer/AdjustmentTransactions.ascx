<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustmentTransactions" %>
