/*
 * Combo-box item types with an id and a name; one holds its value as text, the other as a nullable
 * decimal.
 */
namespace ZenveRel.Model.VM
{
    public class CTCSS_DCSComBoboxType
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
    public class CTCSS_DCSDecComBoboxType
    {
        public int? Id { get; set; }
        public string Name { get; set; }

        public decimal? Value { get; set; }
    }
}
