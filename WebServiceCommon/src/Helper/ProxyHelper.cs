/*
 * Supplies the IWebProxy for outgoing requests. When Active is set, an assigned proxy is returned
 * as is; otherwise a new WebProxy is built from Address, BypassOnLocal and BypassList. When Active
 * is not set, the result is null.
 */
using System;
using System.Net;
using System.Web;

namespace WebServiceCommon.Helper
{
    public class ProxyHelper
    {
        private IWebProxy directProxy;

        public ProxyHelper()
        {
            BypassOnLocal = false;
            Address = null;
            Active = false;
            BypassList = null;
            DirectProxy = null;
        }

        public IWebProxy DirectProxy
        {
            get
            {
                // With no proxy assigned, each read builds a fresh result through
                // GetProxyForExternalRequest, so the result is not cached and may be null.
                if (directProxy == null)
                {
                    return GetProxyForExternalRequest();
                }
                // An assigned proxy is returned even when Active is false, unlike
                // GetProxyForExternalRequest, which returns null in that case.
                return  directProxy;
            }
            set { directProxy = value; }
        }

        public bool Active { get; set; }
        public string BypassList { get; set; }
        public string Address { get; set; }
        public bool BypassOnLocal { get; set; }

        public IWebProxy GetProxyForExternalRequest()
        {
            if (Active)
            {
                if (directProxy == null)
                {
                    if (String.IsNullOrEmpty(BypassList))
                    {
                        return new WebProxy(Address, BypassOnLocal);
                    }
                    else
                    {
                        // Split on commas only, so "a.local,b.local" gives two bypass entries.
                        return new WebProxy(Address, BypassOnLocal, BypassList.Split(','));
                    }
                }
                else
                {
                    return directProxy; 
                }
            }
            else
                return null;
        }
    }
}
