using System;
using System.Net;
using Next.Shell.Common.Translations;

namespace Next.Shell.WebClient.Exceptions
{
    /// <summary>
    /// A request to the catalogue service failed; StatusCode is the server's answer (SeeOther when
    /// the request failed before any answer).
    /// </summary>
    [Serializable]
    public class NextClientHttpException
        : Exception
    {
        public NextClientHttpException(string message, HttpStatusCode statusCode, Exception ex)
            : base(message, ex)
        {
            this.StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// The text the login shows the user for the status: a bad request, a user not authorized
        /// on the system, an API the shell does not know, or an unknown error.
        /// </summary>
        public string UiErrorMessage
        {
            get
            {
                int index;
                switch (this.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        index = TranslationIndexes.BadRequestMessageNST;
                        break;
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        index = TranslationIndexes.NotAuthorizedMessageNST;
                        break;
                    case HttpStatusCode.NotFound:
                        index = TranslationIndexes.ApiVersionIncompatibleMessageNST;
                        break;
                    default:
                        index = TranslationIndexes.UnknownApiErrorMessageNST;
                        break;
                }

                return LanguageManager.Instance.GetTranslation(index, LanguageManager.Instance.CurrentLanguageId);
            }
        }

        public override string ToString()
        {
            return $"StatusCode: {this.StatusCode}, Base: {base.ToString()}";
        }
    }
}
