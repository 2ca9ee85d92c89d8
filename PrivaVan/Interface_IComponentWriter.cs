/*
 * Contract for writing one JSON value at a dotted path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace PrivaVan
{
    public interface IComponentWriter
    {
        void WriteToken(string JsonPath, JValue newValue);
    }
}
