/*
 * At startup, reads the processor ID parameter, configures a PrivaVan ComponentReader with it, and
 * hands the reader one request per token-name parameter, tagged with that parameter's index from 1
 * to 10. The reader reports back through MYCALLBACK, which writes each received analog value to
 * the analog output at the object's ID. LogosSimplSharpInitialize creates the reader and
 * LogosSplusInitialize builds the outputs and parameters. FunctionMain waits for initialization to
 * complete before it uses either of them.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using PrivaVan;

namespace UserModule_DORTAVIA
{
    public class UserModuleClass_DORTAVIA : SplusObject
    {
        private static CCriticalSection g_criticalSection = new CCriticalSection();
        /// <summary>
        /// Analog output join numbers start here, so the ten outputs take 0 through 9 while their
        /// array slots run 1 through 10.
        /// </summary>
        private const uint ANALOGVALUE__AnalogSerialOutput__ = 0;
        private InOutArray<AnalogOutput> ANALOGVALUE;
        /// <summary>
        /// Serves both as the count of token parameters and outputs (10) and as the first token
        /// parameter number. That puts the tokens at 10 through 19, just below PROCESSORID at 20.
        /// </summary>
        const uint TOKEN_NAME__Parameter__ = 10;
        const uint PROCESSORID__Parameter__ = 20;
        ComponentReader MYCLASS;
        private InOutArray<StringParameter> TOKEN_NAME;
        private UShortParameter PROCESSORID;
        private SplusNVRAM _SplusNVRAM;

        /// <summary>
        /// Called through the reader's updateData delegate; MYOBJECT.ID selects the output slot. An
        /// ID of 3, for example, sets ANALOGVALUE[3], the output with join number 2. The array
        /// holds slots 1 through 10, which are the IDs the loop in FunctionMain hands out.
        /// </summary>
        public void MYCALLBACK(PrivaVan.ComponentObject MYOBJECT)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 206;
                ANALOGVALUE[ (uint)( MYOBJECT.ID ) ] .Value = (ushort) ( MYOBJECT.AnalogValue ) ; 

            }
            finally
            {
                ObjectFinallyHandler();
            }

        }

        public override object FunctionMain(object __obj__)
        {
            ushort I = 0;

            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                __context__.SourceCodeLine = 218;
                WaitForInitializationComplete();
                __context__.SourceCodeLine = 220;
                MYCLASS.Configure( (ushort)( PROCESSORID .Value)) ; 
                __context__.SourceCodeLine = 221;
                // The delegate is attached before any request is added, so it is already in place
                // once the reader has requests to report on.
                MYCLASS . updateData = MYCALLBACK; 
                __context__.SourceCodeLine = 222;
                ushort __FN_FORSTART_VAL__40 = (ushort) ( 1 ) ; 
                ushort __FN_FOREND_VAL__40 = (ushort)TOKEN_NAME__Parameter__; 
                int __FN_FORSTEP_VAL__40 = 1; 
                for ( I  = __FN_FORSTART_VAL__40; (__FN_FORSTEP_VAL__40 > 0)  ? ( (I  >= __FN_FORSTART_VAL__40) && (I  <= __FN_FOREND_VAL__40) ) : ( (I  <= __FN_FORSTART_VAL__40) && (I  >= __FN_FOREND_VAL__40) ) ; I  += (ushort)__FN_FORSTEP_VAL__40) 
                    { 
                    __context__.SourceCodeLine = 224;
                    // The request ID is the loop index, the same number as the output slot the
                    // callback writes for that token.
                    MYCLASS . AddRequest( TOKEN_NAME [ I].ToString()  , (ushort)( I )) ; 
                    __context__.SourceCodeLine = 222;
                    }
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
        }

        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM(this);
            
            // Built 1-based: slot i+1 holds the output with join number i, for i from 0 to 9.
            ANALOGVALUE  = new InOutArray<AnalogOutput>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                ANALOGVALUE[i+1] = new AnalogOutput( ANALOGVALUE__AnalogSerialOutput__ + i, this );
                m_AnalogOutputList.Add( ANALOGVALUE__AnalogSerialOutput__ + i, ANALOGVALUE[i+1] );
            }
            
            PROCESSORID = new UShortParameter( PROCESSORID__Parameter__, this );
            m_ParameterList.Add( PROCESSORID__Parameter__, PROCESSORID );
            
            TOKEN_NAME = new InOutArray<StringParameter>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                TOKEN_NAME[i+1] = new StringParameter( TOKEN_NAME__Parameter__ + i, TOKEN_NAME__Parameter__, this );
                m_ParameterList.Add( TOKEN_NAME__Parameter__ + i, TOKEN_NAME[i+1] );
            }
            
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            MYCLASS  = new PrivaVan.ComponentReader();
            
        }
        
        public UserModuleClass_DORTAVIA ( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        /// <summary>
        /// Returns 1 for null and 0 otherwise, an integer flag rather than a bool.
        /// </summary>
        public int IsNull(object obj)
        { if (obj == null) return 1; else return 0; 
        }
        
        
        
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        }
                
        /// <summary>
        /// Thin wrapper that turns the boolean results of the event calls into 1 or 0; the mutex
        /// wrapper below does the same for WaitForMutex.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
        	public int Reset() { return base.Reset() ? 1 : 0; }
        	public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
        	public void ReleaseMutex() { base.ReleaseMutex(); }
        	public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
    }
}
