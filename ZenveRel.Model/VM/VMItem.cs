/*
 * Label and value pair for view binding; the constructor sets both, and both stay settable.
 */
namespace ZenveRel.Model.VM
{
    public class VMItem
    {
        public string Label { get; set; }
        public string Value { get; set; }

        public VMItem(string label, string value)
        {
            this.Label = label;
            this.Value = value;
        }
    }
}
