namespace ZenveRel.Model
{
    /// <summary>
    /// Both strings have no initializer, so they start null.
    /// </summary>
    public class SpecModel
    {
        /// <summary>
        /// Key
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Display
        /// </summary>
        public string Name { get; set; }
    }
}
