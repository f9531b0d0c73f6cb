/*
 * Declares an empty marker attribute for classes. It can be applied once per class, is not
 * inherited, and carries no data.
 */
#pragma warning disable CS1591
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace OneOf
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    sealed class GenerateOneOfAttribute : Attribute
    {
        public GenerateOneOfAttribute()
        {
        }
    }
}
