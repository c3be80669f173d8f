/*
 * WebClient subclass that gives each request it creates a 10000-millisecond, or ten-second,
 * timeout.
 */
using System.Net;

namespace EvveVia.UpdateCore
{
    class WebClientEx : WebClient
    {
        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest w = base.GetWebRequest(address);
            w.Timeout = 10000;
            return w;
        }
    }
}
