/*
 * Saved group call: a LiteDB id key, a group id and name, member numbers, and those numbers as
 * comma-joined text.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenveRel.Model.Spec
{
    public class TD037_GroupCallData
    {
        [BsonId]
        public int Id { get; set; }
        //GNo
        public string GroupID { get; set; }

        public string GroupName { get; set; }

        public List< int> GroupItems { get; set; }
        public string GroupItemsStr {
            get {
                // Joins the members with commas, so [3, 12] gives "3,12"; a null or empty list
                // returns no text.
                if(GroupItems != null && GroupItems.Count > 0) {
                    return string.Join(",", GroupItems.Select(i => i.ToString()));
                }
                return "";
            } set { } }
        public string ItemId { get; set; }

        public DateTime CreateTime { get; set; }
        public bool IsEdit { get; set; }
    }
}
