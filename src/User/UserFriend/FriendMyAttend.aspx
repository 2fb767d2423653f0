<%@ Page Language="C#" AutoEventWireup="true" CodeFile="FriendMyAttend.aspx.cs" Inherits="User_UserFriend_FriendMyAttend" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /></head>
<body>
<form runat="server">
    <asp:HiddenField ID="HiddenUserID" runat="server" />
    <asp:GridView ID="gvGroup" runat="server" DataKeyNames="groupID" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="分组">
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnGroup" runat="server" Text='<%# Eval("groupName") %>' OnClick="lbtnGroup_Click" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    用户名：<asp:TextBox ID="FriendName" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="search_Click" />
    <asp:DataList ID="DataList1" runat="server" DataKeyField="ID">
        <ItemTemplate>
            <img src='<%# GetPic(Eval("FriendID").ToString()) %>' />
            <%# GetName(Eval("FriendID").ToString()) %>
            <asp:LinkButton ID="LinkButton2" runat="server" Text="删除" OnClick="LinkButton2_Click" />
        </ItemTemplate>
    </asp:DataList>
    共<asp:Label ID="Allnum" runat="server" />人
    <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Prevpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第<asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageCount" runat="server" />页
    每页<asp:Label ID="PageSize" runat="server" />人 转到
    <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />页
</form>
</body>
</html>
