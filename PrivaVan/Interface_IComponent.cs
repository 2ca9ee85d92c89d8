using Crestron.SimplSharp;                          // For Basic SIMPL# Classes

namespace PrivaVan
{
    public interface IComponent
    {
        IProcessor myProcessor { get; set; }
        ushort ProcessorID { get; set; }

        void SetProcessor(IProcessor newProcessorID);

        void Configure(ushort processorID);

    }
}
