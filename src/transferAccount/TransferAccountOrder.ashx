<%@ WebHandler Language="C#" Class="transferAccount.TransferAccountOrder" %>
