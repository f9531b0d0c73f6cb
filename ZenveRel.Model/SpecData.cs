/*
 * Type in the model namespace with no members declared.
 */
using ZenveRel.Model.Spec;

namespace ZenveRel.Model
{
    public class SpecData
    {

    }
}
