/*
 * Event data for a change to a catalog's address, holding the catalog with its old and new
 * address, all fixed at construction.
 */
using System;

namespace Next.Shell.ViewModel.Startup
{
    public class CatalogAddressChangedEventArgs : EventArgs
    {
        public CatalogAddressChangedEventArgs(CatalogSystem catalog, string oldAddress, string newAddress)
        {
            Catalog = catalog;
            OldAddress = oldAddress;
            NewAddress = newAddress;
        }

        public CatalogSystem Catalog { get; }
        public string OldAddress { get; }
        public string NewAddress { get; }
    }
}
