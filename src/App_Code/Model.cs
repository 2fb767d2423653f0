/*
 * Row types filled by DBHelper.Query, whose property names must match the selected columns
 * exactly. For example, M_UserInfo receives UserID, TrueName and UserFace.
 */
namespace EvreTix.Model
{
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string TrueName { get; set; }
        public string UserFace { get; set; }
    }

    public class M_UserFriendGroup
    {
        public int groupID { get; set; }
        public int userID { get; set; }
        public string groupName { get; set; }
        public int blackGroup { get; set; }
        public int orderID { get; set; }
    }

    public class M_UserFriendTable
    {
        /// <summary>
        /// ID is the UserFriend row key that DelUserFriend takes.
        /// </summary>
        public int ID { get; set; }
        public int FriendID { get; set; }
        public string UserName { get; set; }
    }
}
