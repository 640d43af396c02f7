/*
 * Marker attribute carrying no data, allowed only on method parameters.
 */
using System;

namespace Fenriro.App.Droid.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute
    {
        public RazorWriteMethodParameterAttribute() { }
    }
}
