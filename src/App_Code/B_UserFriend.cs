using System.Collections.Generic;
using EvreTix.Components;
using EvreTix.Model;

namespace EvreTix.BLL
{
    // withBlack 1 takes in the blacklist group (blackGroup 1) and its friends, 0 leaves them out.
    public class B_UserFriend
    {
        public List<M_UserFriendGroup> GetUserFriendGroupByUserID(int userID, int withBlack)
        {
            return DBHelper.Query<M_UserFriendGroup>("SELECT * FROM UserFriendGroup WHERE userID = @p0 AND (@p1 = 1 OR blackGroup <> 1) ORDER BY orderID", userID, withBlack);
        }

        public void InsertUserFriendGroup(M_UserFriendGroup m)
        {
            DBHelper.Execute("INSERT INTO UserFriendGroup (userID, groupName, blackGroup, orderID) VALUES (@p0, @p1, @p2, @p3)", m.userID, m.groupName, m.blackGroup, m.orderID);
        }

        // friendID and groupID filter unless 0.
        public List<M_UserFriendTable> GetUserFriendByUserID(int userID, int friendID, int groupID, int withBlack)
        {
            return DBHelper.Query<M_UserFriendTable>("SELECT f.ID, FriendID, UserName FROM UserFriend f JOIN Users u ON u.UserID = FriendID LEFT JOIN UserFriendGroup g ON g.groupID = f.GroupID"
                + " WHERE f.UserID = @p0 AND @p1 IN (0, FriendID) AND @p2 IN (0, f.GroupID) AND (@p3 = 1 OR IFNULL(blackGroup, 0) <> 1) ORDER BY f.ID", userID, friendID, groupID, withBlack);
        }

        public void DelUserFriend(int id)
        {
            DBHelper.Execute("DELETE FROM UserFriend WHERE ID = @p0", id);
        }
    }
}
