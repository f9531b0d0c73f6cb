/*
 * Marker attribute usable once per class, not inherited, carrying no data.
 */
using System;

namespace OneOf
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class GenerateOneOfAttribute : Attribute
    {
        public GenerateOneOfAttribute(){}
    }
}
