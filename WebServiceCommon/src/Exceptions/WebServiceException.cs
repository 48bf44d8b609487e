/*
 * Defines an application exception that carries an internal error code, optional log and trace ids
 * and a list of auxiliary data pairs, and whose ToString puts the code and ids in front of the
 * standard exception text.
 */
namespace WebServiceCommon.Exceptions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Text;
    using WebServiceCommon.Classes.Response;

    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "Deserialization constructor has been added for this purpose.")]
    public class WebServiceException : ApplicationException
    {
        public WebServiceException()
            : base()
        {
        }

        public WebServiceException(string message)
            : base(message)
        {
        }

        public WebServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor that the suppressed CA1032 rule refers to; it hands the
        /// serialized state to the base class.
        /// </summary>
        protected WebServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Error code for internal use.
        /// </summary>
        public int InternalError
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets log id for internal use, 0 for null value.
        /// </summary>
        public int LogId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets trace id for debug usage at http server.
        /// </summary>
        public string TraceId
        {
            get;
            set;
        }

        public List<AuxiliaryDataPair> AuxiliaryData
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the invariant culture so the numbers print the same under any locale; for example,
        /// InternalError 5, LogId 12 and no TraceId give "InternalError: 5, LogId: 12, " followed
        /// by the base text, and AuxiliaryData is not included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(CultureInfo.InvariantCulture, "InternalError: {0}, ", InternalError);

            // A LogId of 0 means no log entry, so it is left out.
            if (LogId != 0)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "LogId: {0}, ", LogId);
            }

            // Null and empty trace ids are both skipped.
            if (!string.IsNullOrEmpty(TraceId))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "TraceId: {0}, ", TraceId);
            }

            // Appends the standard exception text, which holds the type, message, inner exception
            // and stack trace.
            builder.Append(base.ToString());

            return builder.ToString();
        }
    }
}
