using System;

namespace Fenriro.App.Droid.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Itself is 1, so Default behaves as Itself; WithMembers is 1|2 = 3.
        /// </summary>
        Default = Itself,
        Itself = 1,

        /// <summary>Members of entity marked with attribute are considered used</summary>
        Members = 2,

        /// <summary>Entity marked with attribute and all its members are considered used</summary>
        WithMembers = Itself | Members
    }
}
