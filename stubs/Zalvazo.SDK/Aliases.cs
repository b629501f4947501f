// Stand-in for the maker's SDK (not in this project): the skin-id aliases, which map the host's skin ids
// onto a device's supported skins and onto the resource namespaces its skin folders are embedded under.
using System;

namespace Zalvazo.Alias
{
    public static partial class Aliases
    {
        /// <summary>The resource form of a skin id: "_" and the id with its hyphens as underscores.</summary>
        public static string SkinIdToResourceName(string skinId)
        {
            return "_" + skinId.Replace('-', '_');
        }

        /// <summary>The supported skin that <paramref name="skinId"/> names (case aside), else the default skin.</summary>
        public static string ResolveSkinId(string skinId, string defaultSkinId, string[] supportedSkinIds)
        {
            foreach (string supported in supportedSkinIds)
                if (string.Equals(supported, skinId, StringComparison.OrdinalIgnoreCase))
                    return supported;
            return defaultSkinId;
        }

        /// <summary>The resource namespace of the skin within the device namespace <paramref name="ns"/>.</summary>
        public static string ResolveResourcePath(string ns, string skinId)
        {
            return ns + "." + SkinIdToResourceName(skinId);
        }
    }
}
