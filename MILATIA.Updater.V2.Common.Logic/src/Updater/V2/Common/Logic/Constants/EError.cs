namespace MILATIA.Updater.V2.Common.Logic.Constants
{
    using System;

    /// <summary>
    /// Every member has an explicit value, so reordering members leaves the codes unchanged, while
    /// changing a value changes what a stored or compared code means.
    /// </summary>
    [Serializable]
    public enum EError: int
    {
        /// <summary>
        /// Positive values are not errors but messages, such as Accepted 120001 and Obsolete
        /// 110001.
        /// </summary>
        MessageContainsHtml = 210001, // webservice returned html code
        Accepted = 120001, //ligth message
        Obsolete = 110001, //ligth message
        /// <summary>
        /// default(EError) is None, so an unset field reads as no error.
        /// </summary>
        None = 0, // no error occured
        /// <summary>
        /// Negative values are errors grouped by block: -990xxx webservice, -991xxx external
        /// service, -992xxx strong names, -997xxx security, -998xxx data, -999xxx general.
        /// </summary>
        HeadOrDataNull = -990001, //webservice
        HeadNullAfterDeserialize = -990002, //webservice
        ErrorDeserializeHead = -990003, //webservice the XML to DATA
        NoFunctionInHead = -990004, //webservice
        FunctionNotFound = -990005,
        ErrorCreatingWorker = -990006,
        WorkerNullAfterCreate = -990007,
        HeaderAndDataTimeStampNotEqual = -990008,
        DataNullAfterDeserialize = -990010, //webservice
        ErrorDeserializeData = -990011, //webservice
        ErrorAtLoadingDataInWorker = -990012, //webservice
        ErrorAtOnCheckSid = -990013, //webservice
        ErrorAtOnCheckRights = -990014, //webservice
        ErrorAtOnWork = -990015, //webservice
        ErrorAtOnInit = -990016, //webservice
        ErrorAtSerializeForGetBack = -990017, //webservice
        DataNotImplementedIRequestData = -990018, //webservice
        ErrorAtOnEnd = -990019, //webservice
        ResponseTimeStampNotEqual = -990020, //webservice
        HttpsIsRequired = -990021,
        ResponseNullAfterDeserialize = -990022, //webservice
        PluginNotFound = -990023, //webservice
        NotImplemented = -990024, //webservice
        ExternalServiceGlobalError = -991001, //unexpectated external service error
        ExternalServiceTimeoutError = -991002, //timeout of external service
        ExternalServiceCircuitBreakerOpen = -991003, //circuit breaker open
        ExternalDataNotUseful = -991005, //not useful data from external service
        ExternalErrorMessage = -991100, //external message to show
        StrongNamesDifferent = -992001, //security exception
        StrongNameMissing = -992002, //security exception
        SmtpException = -994001, //error at sending email
        ToManyHits = -995001, //too many hits in milatia secure
        WsvcCall = -995003,
        MissingMandatoryInformation = -995005, //SecureControl
        Timeout = -995006,
        SessionInvalid = -997002, //SecurityControl
        UnknownUser = -997003, //SecurityControl
        UserNotUnique = -997004, //SecurityControl
        WrongPassword = -997006, //SecurityControl
        NoPrivilege = -997007,
        CustomerNotUnique = -997008, //SecurityControl
        LoginNotUnique = -997009, //SecurityControl
        ExternalLoginError = -997010, //SecurityControl
        CustomerNumberLimitReached = -997011, //SecurityControl
        LoginInvalid = -997012, //-997012
        NoPrivilegePlugin = -997013, //SecureControl
        NoPrivilegeFunction = -997014, //SecureControl
        NoPrivilegeProject = -997015, //SecureControl
        NoPrivilegePool = -997016, //SecureControl
        NoPrivilegeLock = -997017, //SecureControl
        DbError = -998001,
        NoDataFound = -998005,
        DataNotUnique = -998006,
        DataChanged = -998007,
        TooManyResults = -998008,
        GlobalError = -999001,
        InvalidCustomerNo = -999004,
        InvalidParameter = -999006,
        Serialization = -999007,
        ValidationError = -999010, //error on user unput
        InvalidDataObject = -999011,
        /// <summary>
        /// Belongs to the -995xxx block, between ToManyHits and WsvcCall, despite its position.
        /// </summary>
        FTPConnectionError = -995002,
        /// <summary>
        /// Continues the security block after NoPrivilegeLock at -997017.
        /// </summary>
        PrivilegeRemovedByAutoban = -997018,
    }
}
