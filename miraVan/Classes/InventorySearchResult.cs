/*
 * Holds two instance strings, description2 and officer, matching inventory_main columns of those
 * names.
 */
using miraVan.Classes;

namespace miraVan.Classes
{
    public   class InventorySearchResult
    {
        public string description2 { get; set; }

        public string officer { get; set; }
    }
}
