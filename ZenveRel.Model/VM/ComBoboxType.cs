/*
 * Combo-box item with an optional numeric id and a display name.
 */
namespace ZenveRel.Model.VM
{
    public class ComBoboxType
    {
        public int? Id { get; set; }

        public string Name { get; set; }
    }
}
