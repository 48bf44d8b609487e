/*
 * Request body naming the application whose server version is asked for.
 */
using System;
using MILATIA.Updater.V2.Access.DTO.Base;

namespace MILATIA.Updater.V2.Access.DTO
{
    [Serializable]
    public sealed class GetCurrentVersionV1In : RequestData
    {
        public string ApplicationID { get; set; }
    }
}
