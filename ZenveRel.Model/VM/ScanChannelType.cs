/*
 * Three list-item types. Scan and area channel entries carry an id, a name and a nullable status
 * flag, while a zone entry carries an id, a name and its own channel list.
 */
using System.Collections.Generic;

namespace ZenveRel.Model.VM
{
    public class ScanChannelType
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public bool? Status { get; set; }
    }

    public class AreaChannelType
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public bool? Status { get; set; }
    }

    public class SpecifyZoneType
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public List<ComBoboxType> SpecifyChannelList { get; set; }
    }
}
