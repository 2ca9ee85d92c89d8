/*
 * Common contract: each component holds a processor reference and the processor ID it works on.
 */
using Crestron.SimplSharp;                          // For Basic SIMPL# Classes

namespace PrivaVan
{
    public interface IComponent
    {
        IProcessor myProcessor { get; set; }
        ushort ProcessorID { get; set; }

        void SetProcessor(IProcessor newProcessor);

        void Configure(ushort processorID);

    }
}
