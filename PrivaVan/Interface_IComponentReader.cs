/*
 * Contract for components that queue JSON-path requests by property index and refresh their
 * values.
 */
using System.Collections.Generic;
using Crestron.SimplSharp;

namespace PrivaVan
{
    public interface IComponentReader
    {
        List<ComponentObject> componentObjects { get; set; }

        void AddRequest(string JsonPath, ushort PropertyIndex);

        void updateValues();
    }
}
