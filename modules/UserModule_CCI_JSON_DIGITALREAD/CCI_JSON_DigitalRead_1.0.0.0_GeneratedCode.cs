/*
 * Reads up to ten named digital values through a PrivaVan ComponentReader and drives one digital
 * output per name. At startup FunctionMain waits for initialization, configures the reader with
 * the PROCESSORID parameter, sets MYCALLBACK as its update handler and registers each TOKEN_NAME
 * string with its 1-based index. When the reader reports an object, MYCALLBACK writes its
 * DigitalValue to the output whose index equals the object's ID. LogosSplusInitialize builds the
 * output and parameter arrays, and LogosSimplSharpInitialize creates the reader that FunctionMain
 * then uses.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using PrivaVan;

namespace UserModule_CCI_JSON_DIGITALREAD
{
    public class UserModuleClass_CCI_JSON_DIGITALREAD : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        /// <summary>
        /// Numbering bases for the signals: digital outputs take numbers 0 to 9, token parameters
        /// 10 to 19 and the processor id 20.
        /// </summary>
        private const uint DIGITALVALUE__DigitalOutput__ = 0u;
        private const uint TOKEN_NAME__Parameter__ = 10u;
        private const uint PROCESSORID__Parameter__ = 20u;
        /// <summary>
        /// Both arrays are filled at indices 1 to 10, not 0 to 9.
        /// </summary>
        private InOutArray<DigitalOutput> DIGITALVALUE;
        private ComponentReader MYCLASS;
        private InOutArray<StringParameter> TOKEN_NAME;
        private UShortParameter PROCESSORID;
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
            
            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
            
        }
        
        /// <summary>
        /// The object's ID picks the output directly, so an object with ID 3 sets DIGITALVALUE[3];
        /// only IDs 1 to 10 match filled elements, the same range of indices FunctionMain passes to
        /// AddRequest.
        /// </summary>
        public void MYCALLBACK ( PrivaVan.ComponentObject MYOBJECT )
        {
            try
            {
                // Paired with ObjectFinallyHandler in the finally block, which runs even if the
                // output write throws.
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 205;
                DIGITALVALUE [ (int)( MYOBJECT . ID ) ] .Value = (int) ( MYOBJECT.DigitalValue ) ;
                
                
            }
            finally
            {
                ObjectFinallyHandler();
                }
            
        }
        
        
        public override object FunctionMain (  object __obj__ ) 
            { 
            ushort I = (ushort) ( 0 ) ;
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                __context__.SourceCodeLine = 217;
                WaitForInitializationComplete ( ) ; 
                __context__.SourceCodeLine = 219;
                // The reader is configured and given its handler before any token is added, so the
                // callback is in place by the time requests are registered.
                MYCLASS . Configure ( PROCESSORID  .Value ) ; 
                __context__.SourceCodeLine = 220;
                MYCLASS . updateData = MYCALLBACK; 
                __context__.SourceCodeLine = 221;
                ushort __FN_FORSTART_VAL__1 = (ushort) ( 1 ) ;
                ushort __FN_FOREND_VAL__1 = (ushort)TOKEN_NAME__Parameter__; 
                int __FN_FORSTEP_VAL__1 = (int)1; 
                for ( I  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1 ) 
                    { 
                    __context__.SourceCodeLine = 223;
                    // For example, I = 4 registers the text of TOKEN_NAME[4] with index 4, the
                    // same index used to pick DIGITALVALUE[4].
                    MYCLASS . AddRequest ( TOKEN_NAME [(int)( I  )].ToString(), (ushort)( I ) ) ; 
                    __context__.SourceCodeLine = 221;
                    } 
                
                
            }
            catch (System.Exception ErrorObject)
            {
                // An exception is handed to ObjectCatchHandler instead of propagating; if it
                // happens inside the loop, the tokens after it are not registered.
                ObjectCatchHandler(ErrorObject);
                }
            finally
            {
                ObjectFinallyHandler();
                }
            return __obj__;
            
            }
            
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this );
            
            // Element i+1 gets output number 0+i and is also entered in m_DigitalOutputList under
            // that number.
            DIGITALVALUE  = new InOutArray<DigitalOutput>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                DIGITALVALUE[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( DIGITALVALUE__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( DIGITALVALUE__DigitalOutput__ + i, DIGITALVALUE[i+1] );
            }
            
            PROCESSORID = new UShortParameter( PROCESSORID__Parameter__, this );
            m_ParameterList.Add( PROCESSORID__Parameter__, PROCESSORID );
            
            TOKEN_NAME = new InOutArray<StringParameter>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                // Token parameters take numbers 10 to 19, so they sit just below PROCESSORID at
                // 20.
                TOKEN_NAME[i+1] = new StringParameter( TOKEN_NAME__Parameter__ + i, TOKEN_NAME__Parameter__, this );
                m_ParameterList.Add( TOKEN_NAME__Parameter__ + i, TOKEN_NAME[i+1] );
            }
            
            // NVRAM is assigned only after its attribute list is populated.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            MYCLASS  = new PrivaVan.ComponentReader();
            
            
        }
        
        public UserModuleClass_CCI_JSON_DIGITALREAD ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        /// <summary>
        /// Returns an integer flag, 1 for null and 0 otherwise, in place of a bool.
        /// </summary>
        public int IsNull ( object obj )
        {
            if ( obj == null)
            { 
                return (int)( 1); 
            }
            else
            {
                return (int)( 0); 
            }
            
        }
        
        private SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Hides the CEvent methods with versions that return 1 or 0 instead of true or false.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public new void Close() { base.Close(); }
            public new int Reset() { return (base.Reset() ? 1 : 0); }
            public new int Set() { return (base.Set() ? 1 : 0); }
            public new int Wait( int timeOutInMs ) { return (base.Wait( timeOutInMs ) ? 1 : 0); }
        }
        
        /// <summary>
        /// Same int conversion for CMutex: WaitForMutex gives 1 on success and 0 otherwise.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public new void Close() { base.Close(); }
            public new void ReleaseMutex() { base.ReleaseMutex(); }
            public new int WaitForMutex() { return (base.WaitForMutex() ? 1 : 0); }
        }
        
        }
        
    
}
