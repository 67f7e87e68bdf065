<%@ WebHandler Language="C#" Class="transferAccount.GenerateTransferVoucher" %>
