/*
 * Reads and writes a user's friend groups and friend list through DBHelper. Groups are listed in
 * orderID order, friends are joined to Users for their names, and deletion works on a single
 * UserFriend row.
 */
using System.Collections.Generic;
using EvreTix.Components;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_UserFriend
    {
        public List<M_UserFriendGroup> GetUserFriendGroupByUserID(int userID, int withBlack)
        {
            // A group with orderID 1 is returned before one with orderID 99.
            return DBHelper.Query<M_UserFriendGroup>("SELECT * FROM UserFriendGroup WHERE userID = @p0 ORDER BY orderID", userID);
        }

        public void InsertUserFriendGroup(M_UserFriendGroup m)
        {
            // groupID is not inserted, so the table assigns it.
            DBHelper.Execute("INSERT INTO UserFriendGroup (userID, groupName, blackGroup, orderID) VALUES (@p0, @p1, @p2, @p3)", m.userID, m.groupName, m.blackGroup, m.orderID);
        }

        // groupID filters unless 0.
        public List<M_UserFriendTable> GetUserFriendByUserID(int userID, int friendID, int groupID, int withBlack)
        {
            // When groupID is 0, @p1 IN (0, GroupID) is true for every row. Otherwise it keeps
            // only rows whose GroupID equals groupID.
            return DBHelper.Query<M_UserFriendTable>("SELECT f.ID, FriendID, UserName FROM UserFriend f JOIN Users u ON u.UserID = FriendID WHERE f.UserID = @p0 AND @p1 IN (0, GroupID) ORDER BY f.ID", userID, groupID);
        }

        public void DelUserFriend(int id)
        {
            // The id is the UserFriend row ID, as returned in M_UserFriendTable.ID, not the
            // FriendID.
            DBHelper.Execute("DELETE FROM UserFriend WHERE ID = @p0", id);
        }
    }
}
