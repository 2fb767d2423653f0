/*
 * Shows the logged-in user's friends, grouped and paged twelve per page, on an ASP.NET page. On
 * first load GetInit makes sure the user has friend groups, binds the group grid and lists the
 * friends of group 0. Clicking a group stores its id in ViewState and rebinds that group's
 * friends. Search filters the stored group's friends by exact user name. Both list binders read
 * the page number from the posted DropDownList1 value or the CurrentPage query string, and rebuild
 * the paging links and dropdown on every bind.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.Components;
using System.Collections.Generic;

public partial class User_UserFriend_FriendMyAttend : System.Web.UI.Page
{
    B_User ubll = new B_User();
    B_UserFriend ufbll = new B_UserFriend();


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            GetInit();
        }
    }
    /// <summary>
    /// Reads the user id from the UserState cookie, returning 0 when the UserID value is absent.
    /// </summary>
    private int uid
    {
        get { if (HttpContext.Current.Request.Cookies["UserState"]["UserID"] != null) { return int.Parse(HttpContext.Current.Request.Cookies["UserState"]["UserID"]); } else { return 0; } }
    }
    private void GetInit()
    {
        M_UserInfo mu = ubll.GetLogin();
        // The id is kept in a hidden field so that postback handlers can rebind using only the
        // form value.
        HiddenUserID.Value = mu.UserID.ToString();
        List<M_UserFriendGroup> mufList = ufbll.GetUserFriendGroupByUserID(mu.UserID, 1);
        // When the user has no groups, two groups are inserted and GetInit calls itself, so the
        // second pass finds them and binds. The same M_UserFriendGroup object is reused, so each
        // field set for the first insert is overwritten before the second insert.
        if (mufList.Count < 1)
        {
            M_UserFriendGroup m = new M_UserFriendGroup();
            m.userID = mu.UserID;
            m.groupName = "黑名单";
            m.blackGroup = 1;
            m.orderID = 99;
            ufbll.InsertUserFriendGroup(m);
            m.userID = mu.UserID;
            m.groupName = "默认分组";
            m.blackGroup = 2;
            m.orderID = 1;
            ufbll.InsertUserFriendGroup(m);
            GetInit();
        }
        else
        {
            gvGroup.DataSource = mufList;
            gvGroup.DataBind();
            // The first load always lists group 0.
            GetUserFriend(0, mu.UserID);
        }
    }
    private void GetUserFriend(int gid, int userid)
    {
        int page;
        List<M_UserFriendTable> mu = ufbll.GetUserFriendByUserID(userid, 0, gid, 1);

        if (Request.Form["DropDownList1"] != null)
        {//判断是否是自动回传 假如传入是自动地转跳页码 那么使用传入的转跳页码 假如不是使用URL上传入的页码
            page = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            page = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        // A missing query value converts to 0, and the first-page link sends 0, so both cases land
        // on page 1.
        if (page <= 0)
        {
            page = 1;
        }

        PagedDataSource pds = new PagedDataSource();
        pds.DataSource = mu;
        pds.AllowPaging = true;
        pds.PageSize = 12;        //设置页面记录数
        // PagedDataSource pages are zero-based, so page 1 is index 0.
        pds.CurrentPageIndex = page - 1;
        DataList1.DataSource = pds;
        DataList1.DataBind();

        Allnum.Text = mu.Count.ToString();
        // For example, 25 friends at 12 per page give 3 pages.
        int pagecount = pds.PageCount;
        int prevpage = page - 1;//上一页的传入页码
        int nextpage = page + 1;//下一页的传入页码
        int topage = pagecount;//末页的传入页码
        // On page 3 of 3, nextpage stays 3 and the next link is disabled.
        if (pagecount <= page)
        {
            nextpage = pagecount;
            Downpage.Enabled = false;
        }
        else
        {
            Downpage.Enabled = true;
        }
        // On page 1, prevpage is 0, and the clamp above maps 0 back to page 1.
        if (prevpage <= 0)
        {
            prevpage = 0;
            Prevpage.Enabled = false;
        }
        else
        {
            Prevpage.Enabled = true;
        }
        // These links make plain GET requests, so the target page is rebuilt through GetInit and
        // shows group 0.
        Toppage.Text = "<a href=?Currentpage=0>首页</a>";
        Prevpage.Text = "<a href=?Currentpage=" + prevpage + ">上一页</a>";
        Downpage.Text = "<a href=?Currentpage=" + nextpage + ">下一页</a>";
        Endpage.Text = "<a href=?Currentpage=" + topage + ">尾页</a>";
        Nowpage.Text = page.ToString();
        PageCount.Text = pagecount.ToString();
        PageSize.Text = pds.PageSize.ToString();
        // The dropdown is refilled with 1 through pagecount, so it stays empty when there are no
        // pages.
        DropDownList1.Items.Clear();
        for (int i = 1; i <= pagecount; i++)
        {
            DropDownList1.Items.Add(i.ToString());
        }
    }
    protected void lbtnGroup_Click(object sender, EventArgs e)
    {
        LinkButton btn = sender as LinkButton;
        // The button sits inside a cell, and the cell's parent is the GridViewRow whose index
        // selects the data key.
        GridViewRow gvr = btn.Parent.Parent as GridViewRow;
        int gid = int.Parse(gvGroup.DataKeys[gvr.RowIndex].Value.ToString());
        // Saved so that a later search postback filters within this group.
        this.ViewState["gid"] = gid;
        GetUserFriend(gid, DataConverter.CLng(HiddenUserID.Value));
    }
    protected string GetName(string id)
    {
        return ubll.GetUserBaseByuserid(int.Parse(id)).TrueName;
    }
    protected string GetPic(string id)
    {
        return ubll.GetUserBaseByuserid(int.Parse(id)).UserFace;
    }
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        LinkButton btn = sender as LinkButton;
        DataListItem dli = btn.Parent as DataListItem;
        // The DataList key of the clicked item is passed to DelUserFriend. Afterwards the list
        // rebinds group 0.
        int uid = int.Parse(DataList1.DataKeys[dli.ItemIndex].ToString());
        ufbll.DelUserFriend(uid);
        GetUserFriend(0, DataConverter.CLng(HiddenUserID.Value));
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The redirect reloads the page without a postback, so GetInit rebinds the chosen page.
        Response.Redirect("FriendMyAttend.aspx?Currentpage=" + DropDownList1.Text);
    }

    /// <summary>
    /// Keeps only entries whose UserName equals name exactly and case-sensitively. It returns an
    /// empty list when nothing matches.
    /// </summary>
    protected List<M_UserFriendTable> GetAttendFriend(int gid, int userid,string name)
    {
        List<M_UserFriendTable> mu = ufbll.GetUserFriendByUserID(userid, 0, gid, 1);
        List<M_UserFriendTable> listTable = new List<M_UserFriendTable>();

        foreach (M_UserFriendTable m in mu)
        {
            if (m.UserName == name)
            {
                listTable.Add(m);
            }
        }

        return listTable;
    }

    protected void AttendFriendBind(List<M_UserFriendTable> list)
    {
        int page;

        if (Request.Form["DropDownList1"] != null)
        {//判断是否是自动回传 假如传入是自动地转跳页码 那么使用传入的转跳页码 假如不是使用URL上传入的页码
            page = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            page = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        if (page <= 0)
        {
            page = 1;
        }

        PagedDataSource pds = new PagedDataSource();
        pds.DataSource = list;
        pds.AllowPaging = true;
        pds.PageSize = 12;        //设置页面记录数
        pds.CurrentPageIndex = page - 1;
        DataList1.DataSource = pds;
        DataList1.DataBind();

        Allnum.Text = list.Count.ToString();
        int pagecount = pds.PageCount;
        int prevpage = page - 1;//上一页的传入页码
        int nextpage = page + 1;//下一页的传入页码
        int topage = pagecount;//末页的传入页码
        if (pagecount <= page)
        {
            nextpage = pagecount;
            Downpage.Enabled = false;
        }
        else
        {
            Downpage.Enabled = true;
        }
        if (prevpage <= 0)
        {
            prevpage = 0;
            Prevpage.Enabled = false;
        }
        else
        {
            Prevpage.Enabled = true;
        }
        Toppage.Text = "<a href=?Currentpage=0>首页</a>";
        Prevpage.Text = "<a href=?Currentpage=" + prevpage + ">上一页</a>";
        Downpage.Text = "<a href=?Currentpage=" + nextpage + ">下一页</a>";
        Endpage.Text = "<a href=?Currentpage=" + topage + ">尾页</a>";
        Nowpage.Text = page.ToString();
        PageCount.Text = pagecount.ToString();
        PageSize.Text = pds.PageSize.ToString();

        DropDownList1.Items.Clear();
        for (int i = 1; i <= pagecount; i++)
        {
            DropDownList1.Items.Add(i.ToString());
        }
        // Unlike GetUserFriend, this binder also marks the current page as selected in the
        // dropdown.
        DropDownList1.SelectedValue = page.ToString();
    }
    protected void search_Click(object sender, EventArgs e)
    {
        // Falls back to group 0 when no group has been clicked during this page's lifetime.
        int gid = ViewState["gid"] == null ? 0 : (int)ViewState["gid"];
        List<M_UserFriendTable> ufriend = GetAttendFriend(gid, DataConverter.CLng(HiddenUserID.Value),FriendName.Text);
        // When there is no match, nothing is rebound, so the previously shown list stays on
        // screen.
        if (ufriend != null && ufriend.Count > 0)
        {
            AttendFriendBind(ufriend);
        }
    }


}
