/*
 * End-to-end tests for the friend list page. The Site fixture starts the app with run.sh and waits
 * until the page answers. Each test seeds the SQLite database through the sqlite3 command line and
 * sends requests with a cookie signed the way GetLogin checks it. It then asserts on the returned
 * HTML and the table rows. Postbacks are replayed by copying the page's hidden fields into a form
 * post.
 */
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class Site : IDisposable
{
    /// <summary>
    /// Climbs four directories from the test binary folder to the folder holding run.sh and src.
    /// </summary>
    public static readonly string Root = AppContext.BaseDirectory + "../../../../";
    readonly Process run = Process.Start("bash", Root + "run.sh");

    /// <summary>
    /// curl retries once a second, up to 60 times, until the server accepts connections.
    /// </summary>
    public Site() => Process.Start("curl", "-so /dev/null --retry 60 --retry-connrefused --retry-delay 1 " + FriendMyAttendTests.Url).WaitForExit();

    /// <summary>
    /// Kill(true) stops the whole process tree that run.sh started.
    /// </summary>
    public void Dispose() => run.Kill(true);
}

public class FriendMyAttendTests : IClassFixture<Site>
{
    public const string Url = "http://127.0.0.1:8080/User/UserFriend/FriendMyAttend.aspx";

    static string Sql(string sql)
    {
        var p = Process.Start(new ProcessStartInfo("sqlite3", new[] { Site.Root + "src/App_Data/EvreTix.db", sql }) { RedirectStandardOutput = true });
        return p.StandardOutput.ReadToEnd().Trim();
    }

    /// <summary>
    /// last_insert_rowid runs in the same sqlite3 invocation, so it returns this insert's id.
    /// </summary>
    static int Insert(string sql) => int.Parse(Sql(sql + ";SELECT last_insert_rowid()"));

    static int NewUser(int count)
    {
        // Every test makes its own user, so tests do not share rows.
        int uid = Insert("INSERT INTO Users (UserName) VALUES ('me')");
        Follow(uid, count, 0);
        return uid;
    }

    // uid follows `count` new users, named uid_gid_i, in group gid.
    static void Follow(int uid, int count, int gid)
    {
        string sql = "";
        for (int i = 1; i <= count; i++)
        {
            // In the second statement, last_insert_rowid is the friend user just inserted. For uid
            // 5, gid 0 and i 1, that user is named 5_0_1 with face /1.png.
            sql += $"INSERT INTO Users (UserName, TrueName, UserFace) VALUES ('{uid}_{gid}_{i}', '真名{uid}_{gid}_{i}', '/{i}.png');"
                + $"INSERT INTO UserFriend (UserID, FriendID, GroupID) VALUES ({uid}, last_insert_rowid(), {gid});";
        }
        Sql(sql);
    }

    /// <summary>
    /// With cookie handling off, the Cookie header set by hand is sent unchanged.
    /// </summary>
    static readonly HttpClient Http = new(new HttpClientHandler { UseCookies = false });

    static string Get(int uid, string query = "", HttpContent form = null)
    {
        var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Url + query) { Content = form };
        byte[] key = File.ReadAllBytes(Site.Root + "src/App_Data/UserState.key");
        // Lowercase hex HMAC-SHA256 of the id under the same key file, matching GetLogin's Sign.
        request.Headers.Add("Cookie", $"UserState=UserID={uid}&Sign={Convert.ToHexStringLower(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(uid + "")))}");
        return Http.Send(request).Content.ReadAsStringAsync().Result;
    }

    // Posts the page's hidden fields back with the event's target and the given fields.
    static string PostBack(int uid, string html, string target, params string[] fields)
    {
        var form = new Dictionary<string, string>();
        // Expects type, then name, then value within each hidden input tag.
        foreach (Match m in Regex.Matches(html, "type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\""))
        {
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        }
        form["__EVENTTARGET"] = target;
        // Fields come as name/value pairs, such as "FriendName", "nobody".
        for (int i = 0; i < fields.Length; i += 2)
        {
            form[fields[i]] = fields[i + 1];
        }
        return Get(uid, "", new FormUrlEncodedContent(form));
    }

    /// <summary>
    /// Counts listed friends by their delete links.
    /// </summary>
    static int Items(string html) => Regex.Matches(html, ">删除<").Count;

    [Fact]
    public void NoSignInGets401()
    {
        // The cookie has no Sign, so the check fails and the lookup gets id 0.
        var request = new HttpRequestMessage(HttpMethod.Get, Url) { Headers = { { "Cookie", "UserState=UserID=" + NewUser(0) } } };
        Assert.Equal(HttpStatusCode.Unauthorized, Http.Send(request).StatusCode);
    }

    [Fact]
    public void FirstVisitMakesGroupsAndListsTwelveFriends()
    {
        int uid = NewUser(13);
        string html = Get(uid);
        // The first visit creates the default group (orderID 1) and the blacklist group (orderID
        // 99).
        Assert.Equal("默认分组|2|1\n黑名单|1|99", Sql($"SELECT groupName, blackGroup, orderID FROM UserFriendGroup WHERE userID = {uid} ORDER BY orderID"));
        Assert.Matches("默认分组[^黑]+黑名单", html);
        // Thirteen friends, of which twelve appear on the first page.
        Assert.Equal(12, Items(html));
        Assert.Contains($"<img src='/1.png' />\n            真名{uid}_0_1\n", html);
        Assert.Contains("<span id=\"Allnum\">13</span>", html);
    }

    [Fact]
    public void PagerLinkShowsThatPage()
    {
        int uid = NewUser(13);
        // Page 2 holds only the thirteenth friend.
        string html = Get(uid, "?Currentpage=2");
        Assert.Equal(1, Items(html));
        Assert.Contains($"真名{uid}_0_13", html);
    }

    [Fact]
    public void GroupClickListsOnlyThatGroup()
    {
        int uid = NewUser(1);
        Follow(uid, 2, Insert($"INSERT INTO UserFriendGroup (userID, groupName, blackGroup, orderID) VALUES ({uid}, 'B', 2, 1)"));
        // ctl02 is the first data row of the gvGroup grid.
        string html = PostBack(uid, Get(uid), "gvGroup$ctl02$lbtnGroup");
        Assert.Equal(2, Items(html));
        // Two friends give a single page option.
        Assert.Single(Regex.Matches(html, "<option"));
    }

    [Fact]
    public void PageDropDownGoesToThatPage()
    {
        int uid = NewUser(13);
        Assert.Contains($"真名{uid}_0_13", PostBack(uid, Get(uid), "DropDownList1", "DropDownList1", "2"));
    }

    [Fact]
    public void SearchListsOnlyThatUserName()
    {
        int uid = NewUser(2);
        string html = Get(uid);
        // A name that matches no friend still shows both friends.
        Assert.Equal(2, Items(PostBack(uid, html, "", "FriendName", "nobody", "btnSearch", "搜索")));
        html = PostBack(uid, html, "", "FriendName", $"{uid}_0_2", "btnSearch", "搜索");
        Assert.Equal(1, Items(html));
        Assert.Contains($"真名{uid}_0_2", html);
    }

    [Fact]
    public void DeleteRemovesTheFriend()
    {
        int uid = NewUser(2);
        // ctl00 is the first item of DataList1.
        string html = PostBack(uid, Get(uid), "DataList1$ctl00$LinkButton2");
        Assert.Equal(1, Items(html));
        Assert.DoesNotContain($"真名{uid}_0_1", html);
    }
}
