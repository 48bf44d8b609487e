/*
 * Exception that can carry a set of Guid identifiers, which ToString puts before the standard
 * exception text.
 */
using System;
using System.Collections.Generic;

namespace Next.Shell.WebClient.Exceptions
{
    [Serializable]
    public class CatalogInfoNotFoundException
        : Exception
    {
        public CatalogInfoNotFoundException()
        { }

        public CatalogInfoNotFoundException(string message)
            : base(message)
        { }

        public CatalogInfoNotFoundException(string message, Exception ex)
            : base(message, ex)
        { }

        /// <summary>
        /// Only this constructor sets Ids, so the others leave it null.
        /// </summary>
        public CatalogInfoNotFoundException(string message, IEnumerable<Guid> ids)
            : base (message)
        {
            this.Ids = ids;
        }

        public override string ToString()
        {
            // A null Ids prints as an empty list, giving "Ids: , Base: …"; two ids give "Ids: id1,
            // id2, Base: …".
            return $"Ids: {(this.Ids == null ? null : string.Join(", ", this.Ids))}, Base: {base.ToString()}";
        }

        public IEnumerable<Guid> Ids { get; }
    }
}
