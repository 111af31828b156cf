<%@ Page Language="C#" MasterPageFile="~/SaralTDS.master" AutoEventWireup="true" Inherits="Acknowledgement_Number_e_Return_Acknowledgement_Number" Title="Acknowledgement Number" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function OnDelete(message) { return confirm(message); }
    </script>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="hdnRevAckID" runat="server" Value="-1" />
            <asp:HiddenField ID="hdnAckID" runat="server" />
            <asp:HiddenField ID="hdnFinYear" runat="server" />
            <asp:HiddenField ID="hdnFormType" runat="server" />
            <asp:MultiView ID="mvwAcknowledgeNumer" runat="server" ActiveViewIndex="0">
                <asp:View ID="vwAcknowledge" runat="server">
                    <table>
                    <tr><th>Quarter</th><th>Receipt No.</th><th>Original RRR No.(PRN)</th><th>Filed Date (dd/mm/yyyy)</th><th></th></tr>
                    <tr>
                        <td>Quarter 1<asp:HiddenField ID="hdnQuarter1" runat="server" /><asp:HiddenField ID="hdnQuarter1EreturnDate" runat="server" /><asp:HiddenField ID="hdnQ1RRRNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ1ReceiptNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ1AckNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ1AckFiledDate" runat="server" /></td>
                        <td><asp:Button ID="btnRevQuarter1" runat="server" Text="Revised RRR No." OnClick="btnRevQuarter1_Click" /></td>
                    </tr>
                    <tr>
                        <td>Quarter 2<asp:HiddenField ID="hdnQuarter2" runat="server" /><asp:HiddenField ID="hdnQuarter2EreturnDate" runat="server" /><asp:HiddenField ID="hdnQ2RRRNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ2ReceiptNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ2AckNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ2AckFiledDate" runat="server" /></td>
                        <td><asp:Button ID="btnRevQuarter2" runat="server" Text="Revised RRR No." OnClick="btnRevQuarter2_Click" /></td>
                    </tr>
                    <tr>
                        <td>Quarter 3<asp:HiddenField ID="hdnQuarter3" runat="server" /><asp:HiddenField ID="hdnQuarter3EreturnDate" runat="server" /><asp:HiddenField ID="hdnQ3RRRNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ3ReceiptNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ3AckNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ3AckFiledDate" runat="server" /></td>
                        <td><asp:Button ID="btnRevQuarter3" runat="server" Text="Revised RRR No." OnClick="btnRevQuarter3_Click" /></td>
                    </tr>
                    <tr>
                        <td>Quarter 4<asp:HiddenField ID="hdnQuarter4" runat="server" /><asp:HiddenField ID="hdnQuarter4EreturnDate" runat="server" /><asp:HiddenField ID="hdnQ4RRRNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ4ReceiptNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ4AckNo" runat="server" /></td>
                        <td><asp:TextBox ID="txtQ4AckFiledDate" runat="server" /></td>
                        <td><asp:Button ID="btnRevQuarter4" runat="server" Text="Revised RRR No." OnClick="btnRevQuarter4_Click" /></td>
                    </tr>
                    </table>
                    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                </asp:View>
                <asp:View ID="vwRevisedAcknowledge" runat="server">
                    Revised RRR No.(PRN) <asp:TextBox ID="txtRevRRNo" runat="server" />
                    Date (dd/mm/yyyy) <asp:TextBox ID="dateRevRRNo" runat="server" />
                    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
                    <asp:Button ID="btnClosed" runat="server" Text="Close" OnClick="btnClosed_Click" />
                    <asp:Panel ID="navPanel" runat="server" ScrollBars="Auto">
                        <asp:Repeater ID="rptAckNO" runat="server" OnItemCommand="rptAckNO_ItemCommand" OnItemDataBound="rptAckNO_ItemDataBound">
                            <HeaderTemplate><table><tr><th>Revised RRR No.(PRN)</th><th>Date</th><th></th><th></th></tr></HeaderTemplate>
                            <ItemTemplate>
                                <tr>
                                    <td><%# Eval("RevRRNO") %></td>
                                    <td><%# Eval("RevRRDate") %></td>
                                    <td><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="Edit" CommandArgument='<%# Eval("RevAckID") %>' /></td>
                                    <td><asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" CommandName="DeleteData" CommandArgument='<%# Eval("RevAckID") %>' /></td>
                                </tr>
                            </ItemTemplate>
                            <FooterTemplate></table></FooterTemplate>
                        </asp:Repeater>
                    </asp:Panel>
                </asp:View>
            </asp:MultiView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
