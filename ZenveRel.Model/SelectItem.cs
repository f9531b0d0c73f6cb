/*
 * Label and value pair for a selection list; the constructor fills both.
 */
namespace ZenveRel.Model
{
    public class SelectItem
    {
        public string Label { get; set; }
        public string Value { get; set; }

        public SelectItem(string label, string value)
        {
            this.Label = label;
            this.Value = value;
        }
    }
}
