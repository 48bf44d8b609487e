using System;
using System.Runtime.InteropServices;

namespace MILATIA.Net
{
    /// <summary>
    /// Holds the NETRESOURCE structure used with the MPR API.
    /// </summary>
    public class NetResource
    {
        public NetResource() { }

        /// <summary>
        /// NETRESOURCE is a structure containing 
        /// information on native network resources.
        /// </summary>
        public struct NETRESOURCE
        {
            /// <summary>
            /// LPStr marshals these strings as ANSI text. Structs default to sequential layout, so
            /// the native side sees the fields in the order they are declared.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string Comment;

            /// <summary>
            /// Display type of the resource.
            /// </summary>
            public int DisplayType;

            [MarshalAs(UnmanagedType.LPStr)]
            public string LocalName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string Provider;

            [MarshalAs(UnmanagedType.LPStr)]
            public string RemoteName;

            public int Scope;
            public int Type;
            public int Usage;
        }
    }
}
