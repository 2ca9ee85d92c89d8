/*
 * Contract for a processor that holds JSON file contents and a file path under an ID, with debug
 * control.
 */
using Crestron.SimplSharp;  

namespace PrivaVan
{
    public interface IProcessor
    {
        ushort ProcessorID { get; set; }
        string FileContents { get; set; }
        string FilePath { get; set; }

        void ConfigureProcessor(ushort ID, string JsonSource);

        void SetDebug(ushort debugState);


    }
}
