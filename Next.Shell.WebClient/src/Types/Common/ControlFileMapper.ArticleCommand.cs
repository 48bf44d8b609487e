/*
 * Builds one article from a control-file command and appends it to the request's parts list, after
 * calling InitializeParts on that request.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using TM.NutShell.Common.ControlFile;
using Next.Shell.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Next.Shell.WebClient.Types.Common
{
    /// <summary>
    /// Provides methods to map a control file to an entity
    /// </summary>
    internal partial class ControlFileMapper : IDisposable
    {
        private bool disposedValue = false;

        public ControlFileMapper()
        {
        }

        private void ProcessArticleCommand(ref dynamic request, ControlFileCommand command)
        {
            InitializeParts(request);

            dynamic article = new ExpandoObject();
            // Quantity starts at 1, and no attribute changes it.
            article.quantity = 1;

            foreach (var attribute in command.Attributes)
            {
                switch (attribute.Key)
                {
                    case "[GENARTNR]":
                        int value = 0;

                        // A non-numeric value skips only this attribute, so a list set by an
                        // earlier valid entry is kept.
                        if (!int.TryParse(attribute.Value, out value))
                            continue;
                        // Each valid entry makes a new list, so with two valid entries only the
                        // last id remains.
                        article.productGroups = new List<ExpandoObject>();

                        dynamic productGroup = new ExpandoObject();
                        productGroup.id = value;
                        article.productGroups.Add(productGroup);
                        break;
                    case "[ARTIKELNR]":
                        // The same value fills both article ids.
                        article.dataSupplierArticleId = attribute.Value;
                        article.wholesalerArticleId = attribute.Value;
                        article.description = "1";
                        break;
                    default:
                        break;
                }
            }

            // The article is added even when no attribute matched, carrying just the quantity.
            request.parts.Add(article);
        }

        public void Dispose() => Dispose(true);
    }
}
