/*
 * Type for TD186 basic information; it declares no members.
 */
using LiteDB;

namespace ZenveRel.Model.Spec
{
    public class TD186_Basics
    {
    }
}
