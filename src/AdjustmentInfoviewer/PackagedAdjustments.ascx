<%@ Control Language="C#" Inherits="Welririx.Billing.PackagedAdjustments" %>
