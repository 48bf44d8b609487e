/*
 * Contract for a request worker. Inputs such as Sid, IP, SerializeMode, HeaderTimeStamp and
 * DataObjectIn are settable, and the On hooks return nothing. Outcomes therefore come back only
 * through Code, Message, SyslogEntrys and the get-only DataObjectOut.
 */
using System;
using System.Collections.Generic;
using WebServiceCommon.Enums;
using WebServiceCommon.Classes;

namespace WebServiceCommon.Interfaces.Common
{
    public interface IWorker
    {
        Type TypeIn { get;}
        Type TypeOut { get;}
        List<SyslogEntry> SyslogEntrys { get; set; }
        string Sid { get; set; }
        string IP { get; set; }
        ESerializeMode SerializeMode { get; set; }
        object DataObjectIn { get; set; }
        object DataObjectOut { get;}
        DateTime HeaderTimeStamp { get; set; }

        int Code { get; set; }
        void OnInit();
        void OnCheckSid();
        void OnCheckRights();
        void OnWork();
        void OnEnd();
        string Message { get; set; }
    }
}
