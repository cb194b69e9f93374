using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace Braranex.Aves.RemoteTasks.DTOs
{
    /// <summary>
    /// Status of a task as seen by the bridge. The numbers go on the wire, so existing values must
    /// not be renumbered. The 2x values are the terminal outcomes and 10 is the only intermediate
    /// state.
    /// </summary>
    public enum TaskExecutionStatus
    {
        /// <summary>
        /// Il task non e' mai stato eseguito
        /// </summary>
        [XmlEnum("unknown")]
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Il task e' stato ricevuto dal client;
        /// </summary>
        [XmlEnum("taskReceivedFromClient")]
        [EnumMember]
        TaskReceivedFromClient = 10,
        /// <summary>
        /// Il task e' stato interrotto
        /// </summary>
        [XmlEnum("taskExecutionAborted")]
        [EnumMember]
        TaskExecutionAborted = 21,
        /// <summary>
        /// Il task e' uscito con degli errori
        /// </summary>
        [XmlEnum("taskExecutionFailed")]
        [EnumMember]
        TaskExecutionFailed = 22,
        /// <summary>
        /// Il task è termianto correttamente
        /// </summary>
        [XmlEnum("taskExecutionSucceeded")]
        [EnumMember]
        TaskExecutionSucceeded = 23
    }

    /// <summary>
    /// Result codes returned by every service. 0 means success and every failure is negative,
    /// grouped by thousands: 1xxx requests, 2xxx service, 3xxx tasks, 4xxx modules, 5xxx
    /// authentication.
    /// </summary>
    [DataContract]
    public enum ResultCodes
    {
        #region test
        [XmlEnum(Name = "OK"), EnumMember]
        OK = 0,

        [XmlEnum(Name = "GENERIC__UNKNOWN_ERROR"), EnumMember]
        UnknownError = -1,

        [XmlEnum(Name = "GENERIC__DATA_NOT_FOUND"), EnumMember]
        DataNotFound = -2,

        /// <summary>
        /// Returned when the incoming DTO fails validation, before any work is done.
        /// </summary>
        [XmlEnum(Name = "REQUESTS__INVALID_ARGUMENTS"), EnumMember] // test effettuati sui DTO in ingresso ai metodi dei servizi
        InvalidRequestArguments = -1001,

        [XmlEnum(Name = "REQUESTS__UNSUPPORTED_ACTION"), EnumMember]
        UnsupportedRequestAction = -1002,

        [XmlEnum(Name = "SERVICE__NOT_READY"), EnumMember] // aves non completamente inizializzato
        ServiceNotReady = -2002,

        [XmlEnum(Name = "TASKS__INVALID_ID"), EnumMember]
        InvalidTaskId = -3001,

        [XmlEnum(Name = "TASKS__INVALID_STATUS"), EnumMember]
        InvalidTaskStatus = -3002,

        /// <summary>
        /// The serialized name speaks of attachment status while the member speaks of an attachment
        /// id; clients match on the XML name, so neither can be changed alone.
        /// </summary>
        [XmlEnum(Name = "TASKS__INVALID_ATTACHMENT_STATUS"), EnumMember]
        InvalidTaskAttachmentId = -3003,

        // 4xxx - modules

        [XmlEnum(Name = "MODULES__TASK_MODULE_NOT_AVAILABLE"), EnumMember]
        TaskModuleNotAvailable = -4001,

        // 5xxx - autenticazione
        [XmlEnum(Name = "AUTHENTICATION__INVALID_CREDENTIALS"), EnumMember]
        AutenticationFailedDueToInvalidCredentials = -5001,
        /// <summary>
        /// A token that is unknown or already released ends up here, as opposed to -5001, which is
        /// raised while acquiring a token.
        /// </summary>
        [XmlEnum(Name = "AUTHENTICATION__INVALID_TOKEN"), EnumMember]
        AutenticationFailedDueToInvalidToken = -5002,
        #endregion
    }
}
