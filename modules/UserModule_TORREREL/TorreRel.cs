/*
 * Copies up to ten digital input states to a PrivaVan.ComponentWriter each time the STORE input is
 * pushed, pairing each state with the token name in the matching string parameter.
 * LogosSplusInitialize registers the inputs and parameters and hooks STORE's push event.
 * LogosSimplSharpInitialize creates the writer. FunctionMain waits for initialization to complete,
 * then configures that same writer with the PROCESSORID parameter, and the push handler writes
 * through it.
 */
namespace UserModule_TORREREL
{
    using System;
    
    using Crestron.SimplSharp;
    using Crestron.Logos.SplusObjects;
    using Crestron.Logos.SplusLibrary;
    using PrivaVan;
    
    public class UserModuleClass_TORREREL : SplusObject
    {
        private static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// STORE is digital input 0, DIGITALVALUE uses digital inputs 1 to 10, TOKEN_NAME uses
        /// parameters 10 to 19 and PROCESSORID is parameter 20; inputs and parameters sit in
        /// separate lists, so input 10 and parameter 10 do not collide.
        /// </summary>
        private const uint STORE__DigitalInput__ = 0;
        private const uint DIGITALVALUE__DigitalInput__ = 1;
        /// <summary>
        /// Also the element count of both arrays and the push loop's upper bound; above 10, the
        /// last TOKEN_NAME index would reach 20, PROCESSORID's index.
        /// </summary>
        private const uint TOKEN_NAME__Parameter__ = 10;
        private const uint PROCESSORID__Parameter__ = 20;
        private DigitalInput STORE;
        InOutArray<DigitalInput> DIGITALVALUE;
        ComponentWriter MYCLASS;
        InOutArray<StringParameter> TOKEN_NAME;
        UShortParameter PROCESSORID;
        private SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Nonvolatile storage for the module, declared with no fields.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
    
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
        }
        
        /// <summary>
        /// Makes Reset, Set and Wait report success as 1 or 0 instead of a bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public new void Close() { base.Close(); }
            public new int Reset() { return base.Reset() ? 1 : 0; }
            public new int Set() { return base.Set() ? 1 : 0; }
            public new int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
         /// <summary>
         /// Same 1-or-0 reporting for WaitForMutex.
         /// </summary>
         public class __CMutex__ : CMutex
         {
             public __CMutex__() {}
             public new void Close() { base.Close(); }
             public new void ReleaseMutex() { base.ReleaseMutex(); }
             public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
         }
        
        
        private object STORE_OnPush_0 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 69;
            ushort __FN_FORSTART_VAL__1 = (ushort) ( 1 ) ;
            ushort __FN_FOREND_VAL__1 = (ushort)TOKEN_NAME__Parameter__; 
            int __FN_FORSTEP_VAL__1 = (int)1; 
            for (  
            
            ushort I = (ushort)(__FN_FORSTART_VAL__1); 
                (__FN_FORSTEP_VAL__1 > 0)  ?  ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ); 
                I += (ushort)__FN_FORSTEP_VAL__1) 
                {
                __context__.SourceCodeLine = 71;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TOKEN_NAME[ I ]  != "" ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 73;
                    MYCLASS . WriteDigital ( TOKEN_NAME[ I ] .ToString() , (ushort)( DIGITALVALUE[ I ] .Value ) ) ; 
                    } 
                
                __context__.SourceCodeLine = 69;
                }
            
            
                
            }
                catch(Exception e) { ObjectCatchHandler(e); }
                finally { ObjectFinallyHandler( __SignalEventArg__ ); }
                return this;
                
            }
            
        /// <summary>
        /// Blocks until initialization completes, then passes the PROCESSORID value to
        /// MYCLASS.Configure once; exceptions go to ObjectCatchHandler.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            
            __context__.SourceCodeLine = 87;
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 88;
            MYCLASS . Configure ( (ushort)( PROCESSORID  .Value )) ; 
            
            
            }
                
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( ); }
            return __obj__;
            
            }
            
        /// <summary>
        /// Creates every input and parameter, registers each under its index, and attaches the
        /// STORE push handler.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this ) ; 
            
            STORE = new Crestron.Logos.SplusObjects.DigitalInput( STORE__DigitalInput__, this );
            m_DigitalInputList.Add( STORE__DigitalInput__, STORE );
            
            DIGITALVALUE = new InOutArray<DigitalInput>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                // Element i+1 gets index 1+i: DIGITALVALUE[1] is input 1, DIGITALVALUE[10] is
                // input 10.
                DIGITALVALUE[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DIGITALVALUE__DigitalInput__ + i, DIGITALVALUE__DigitalInput__, this );
                m_DigitalInputList.Add( DIGITALVALUE__DigitalInput__ + i, DIGITALVALUE[i+1] );
            }
            
            PROCESSORID = new UShortParameter( PROCESSORID__Parameter__, this );
            m_ParameterList.Add( PROCESSORID__Parameter__, PROCESSORID );
            
            TOKEN_NAME = new InOutArray<StringParameter>( TOKEN_NAME__Parameter__, this );
            for( uint i = 0; i < TOKEN_NAME__Parameter__; i++ )
            {
                // Element i+1 gets index 10+i: TOKEN_NAME[1] is parameter 10, TOKEN_NAME[10] is
                // parameter 19.
                TOKEN_NAME[i+1] = new Crestron.Logos.SplusObjects.StringParameter( TOKEN_NAME__Parameter__ + i, TOKEN_NAME__Parameter__, this );
                m_ParameterList.Add( TOKEN_NAME__Parameter__ + i, TOKEN_NAME[i+1] );
            }
            
            
            STORE.OnDigitalPush.Add( new InputChangeHandlerWrapper( STORE_OnPush_0, false ) );
            
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            // The single writer instance used by both FunctionMain and the push handler.
            MYCLASS  = new PrivaVan.ComponentWriter();
            
            
        }
        
        public UserModuleClass_TORREREL ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
        /// <summary>
        /// Returns 1 for a null reference, 0 otherwise.
        /// </summary>
        public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
        
    }
}
