/*
 * Contract for request bodies, which carry a settable timestamp.
 */
using System;

namespace MILATIA.Updater.V2.Access.DTO.Base
{
    public interface IRequestData
    {
        DateTime TimeStamp { get; set; }
    }
}
