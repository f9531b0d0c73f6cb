/*
 * Type for TD157 basic information; it declares no members.
 */
using LiteDB;

namespace ZenveRel.Model.Spec
{
    public class TD157_Basics
    {
    }
}
