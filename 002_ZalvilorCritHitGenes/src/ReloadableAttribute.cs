/*
 * A marker attribute with no data, placed on methods and constructors.
 */
using System;

namespace Zalvilor.CritHitGenes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class ReloadableAttribute : Attribute
    {
    }
}
