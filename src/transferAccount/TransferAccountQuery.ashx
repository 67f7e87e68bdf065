<%@ WebHandler Language="C#" Class="transferAccount.TransferAccountQuery" %>
