/*
 * Type for TD037 basic information; it declares no members.
 */
using LiteDB;

namespace ZenveRel.Model.Spec
{
    public class TD037_Basics
    {
    }
}
