/*
 * Base request body, posted as is when a route takes no parameters.
 */
using System;

namespace MILATIA.Updater.V2.Access.DTO.Base
{
    [Serializable]
    public class RequestData : IRequestData
    {
        public DateTime TimeStamp { get; set; }
    }
}
