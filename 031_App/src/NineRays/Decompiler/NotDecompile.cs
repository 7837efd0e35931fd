/*
 * Defines an empty attribute class that carries no data.
 */
using System;

namespace NineRays.Decompiler
{
    /// <summary>
    /// No access modifier makes it internal; without AttributeUsage, default targets apply.
    /// </summary>
    class NotDecompile : Attribute { }
}
