/*
 * Hosts the four modules in-process on one JSON file and stands between them and the caller. The
 * constructor starts each module through Start, which sets its parameters after
 * LogosSplusInitialize and before LogosSimplSharpInitialize and FunctionMain. FileModule gets the
 * processor id and the JSON file name. The other three get the same processor id and the JSON
 * paths as consecutive token-name parameters. After that, the public methods pulse or set digital
 * inputs and read digital and analog outputs by list position.
 */
using System.Collections.Generic;
using Crestron.Logos.SplusObjects;
using UserModule_CCI_JSON_DIGITALREAD;
using UserModule_DALVALOR;
using UserModule_DORTAVIA;
using UserModule_TORREREL;

namespace Example
{
    // Plays the control system's part for the four modules of one JSON file: creates and starts
    // them as the control system does, drives their inputs and reads their outputs by signal number.
    public class ControlSystem
    {
        public readonly UserModuleClass_DALVALOR FileModule = new UserModuleClass_DALVALOR("DALVALOR", "1", CrestronStringEncoding.eEncodingASCII);
        public readonly UserModuleClass_CCI_JSON_DIGITALREAD DigitalRead = new UserModuleClass_CCI_JSON_DIGITALREAD("DIGITALREAD", "2", CrestronStringEncoding.eEncodingASCII);
        public readonly UserModuleClass_DORTAVIA AnalogRead = new UserModuleClass_DORTAVIA("DORTAVIA", "3", CrestronStringEncoding.eEncodingASCII);
        public readonly UserModuleClass_TORREREL DigitalStore = new UserModuleClass_TORREREL("TORREREL", "4", CrestronStringEncoding.eEncodingASCII);

        // Parameter numbers that each module declares.
        private const uint JsonFileParameter = 10, FileProcessorIdParameter = 11, TokenNameParameter = 10, ProcessorIdParameter = 20;

        /// <summary>
        /// Path i goes to parameter TokenNameParameter + i, so ten paths fill parameters 10 to 19,
        /// just below ProcessorIdParameter at 20. FileModule's JSON file name also uses number 10,
        /// but in its own parameter list.
        /// </summary>
        public ControlSystem(ushort processorId, string jsonFile, IList<string> paths)
        {
            Start(FileModule, m =>
            {
                ((UShortParameter)m.m_ParameterList[FileProcessorIdParameter]).Value = processorId;
                ((StringParameter)m.m_ParameterList[JsonFileParameter]).Value = jsonFile;
            });
            // One lambda sets up all three path modules, so each gets the same processor id and
            // the same paths in the same order.
            foreach (SplusObject module in new SplusObject[] { DigitalRead, AnalogRead, DigitalStore })
            {
                Start(module, m =>
                {
                    ((UShortParameter)m.m_ParameterList[ProcessorIdParameter]).Value = processorId;
                    for (int i = 0; i < paths.Count; i++)
                        ((StringParameter)m.m_ParameterList[TokenNameParameter + (uint)i]).Value = paths[i];
                });
            }
        }

        private static void Start(SplusObject module, System.Action<SplusObject> setParameters)
        {
            // Parameter values are written between the two initialize calls, so they are already
            // set when LogosSimplSharpInitialize and FunctionMain run.
            module.LogosSplusInitialize();
            setParameters(module);
            module.LogosSimplSharpInitialize();
            module.FunctionMain(null);
        }

        private static void Pulse(DigitalInput input)
        {
            // Setting 1 and then 0 gives one rising and one falling edge, and leaves the input
            // low, ready for the next pulse.
            input.Value = 1;
            input.Value = 0;
        }

        public void ReadFile() { Pulse(FileModule.m_DigitalInputList[0]); }
        public void WriteFile() { Pulse(FileModule.m_DigitalInputList[1]); }
        public void SetDebug(ushort value) { FileModule.m_DigitalInputList[2].Value = value; }
        /// <summary>
        /// The index is used as a zero-based list position with no shift. Input 0 is the one Store
        /// pulses, so Program's indexes 1 to 10 reach inputs 1 to 10.
        /// </summary>
        public void SetStoreInput(uint index, ushort value) { DigitalStore.m_DigitalInputList[index].Value = value; }
        public void Store() { Pulse(DigitalStore.m_DigitalInputList[0]); }
        /// <summary>
        /// Outputs are addressed from 1. For example, Digital(3) reads m_DigitalOutputList[2], and
        /// Program pairs that value with paths[2].
        /// </summary>
        public int Digital(uint index) { return DigitalRead.m_DigitalOutputList[index - 1].Value; }
        public ushort Analog(uint index) { return AnalogRead.m_AnalogOutputList[index - 1].Value; }
    }
}
