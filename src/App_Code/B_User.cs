/*
 * Resolves the signed-in user from the UserState cookie and loads that user's basic fields.
 * GetLogin recomputes the signature, passes id 0 to the lookup when the signature does not match,
 * and ends the response with 401 when the lookup returns no user.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_User
    {
        // The user of the cookie UserState if its Sign is the hex HMAC-SHA256 of UserID under App_Data/UserState.key, else 401.
        public M_UserInfo GetLogin()
        {
            HttpContext context = HttpContext.Current;
            HttpCookie cookie = context.Request.Cookies["UserState"];
            // A missing cookie gives an empty id string, which is still signed and compared.
            string id = cookie?["UserID"] + "";
            string sign = BitConverter.ToString(new HMACSHA256(File.ReadAllBytes(context.Server.MapPath("~/App_Data/UserState.key"))).ComputeHash(Encoding.UTF8.GetBytes(id))).Replace("-", "").ToLower();
            // A bad Sign, or a non-numeric UserID via CLng, becomes id 0, so access then depends
            // on no Users row having UserID 0.
            M_UserInfo mu = GetUserBaseByuserid(cookie?["Sign"] == sign ? DataConverter.CLng(id) : 0);
            if (mu == null)
            {
                context.Response.StatusCode = 401;
                context.Response.End();
            }
            return mu;
        }

        public M_UserInfo GetUserBaseByuserid(int userID)
        {
            // FirstOrDefault yields null when no row matches.
            return DBHelper.Query<M_UserInfo>("SELECT UserID, TrueName, UserFace FROM Users WHERE UserID = @p0", userID).FirstOrDefault();
        }
    }
}
