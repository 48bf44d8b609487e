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
            public int Scope;
            public int Type;

            /// <summary>
            /// Display type of the resource.
            /// </summary>
            public int DisplayType;

            public int Usage;

            /// <summary>
            /// LPStr marshals these strings as ANSI text. Structs default to sequential layout, so
            /// the native side sees the fields in the order they are declared, which is the order
            /// of the native structure.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string LocalName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string RemoteName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string Comment;

            [MarshalAs(UnmanagedType.LPStr)]
            public string Provider;
        }
    }
}
