using System.Linq;
using System.Web;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_User
    {
        // The user of the cookie UserState; with none, the request ends with 401.
        public M_UserInfo GetLogin()
        {
            HttpContext context = HttpContext.Current;
            HttpCookie cookie = context.Request.Cookies["UserState"];
            M_UserInfo mu = GetUserBaseByuserid(cookie == null ? 0 : DataConverter.CLng(cookie["UserID"]));
            if (mu == null)
            {
                context.Response.StatusCode = 401;
                context.Response.End();
            }
            return mu;
        }

        public M_UserInfo GetUserBaseByuserid(int userID)
        {
            return DBHelper.Query<M_UserInfo>("SELECT UserID, TrueName, UserFace FROM Users WHERE UserID = @p0", userID).FirstOrDefault();
        }
    }
}
