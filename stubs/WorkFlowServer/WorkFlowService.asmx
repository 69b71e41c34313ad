<%@ WebService Language="C#" Class="WorkFlowServer.WorkFlowService" %>
