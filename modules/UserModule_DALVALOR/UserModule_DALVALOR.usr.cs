/*
 * Connects three digital inputs and two parameters of a Crestron SIMPL+ module to a
 * `PrivaVan.FileProcessor` instance held in `MYCLASS`. `LogosSimplSharpInitialize` creates that
 * instance, and `LogosSplusInitialize` builds the inputs and parameters, registers them by index
 * and attaches the event handlers. `FunctionMain` waits for initialization, then configures the
 * processor from `PROCESSORID` and `JSONFILE` and sets debug from the `DEBUG` level. A rising edge
 * on `READ_FILE` or `WRITE_FILE` triggers a read or write, and `DEBUG` pushes and releases switch
 * debug on and off.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;

namespace UserModule_DALVALOR
{
    public class UserModuleClass_DALVALOR : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        [Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : Crestron.Logos.SplusObjects.SplusStructureBase
        {
            public SplusNVRAM(Crestron.Logos.SplusObjects.SplusObject __caller__) : base(__caller__) { }


        }

        SplusNVRAM _SplusNVRAM = null;

        /// <summary>
        /// Wraps `CEvent` so that each boolean result comes back as 1 for true or 0 for false.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ){ return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Wraps `CMutex` the same way, so `WaitForMutex` returns 1 when the wait succeeds and 0
        /// otherwise.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; 
            }
        }
         /// <summary>
         /// Returns 1 for a null reference and 0 for anything else.
         /// </summary>
         public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }

        /// <summary>
        /// These indices are passed to each signal's constructor and used as its key in
        /// `m_DigitalInputList` or `m_ParameterList`. Inputs use 0 to 2 and parameters use 10 and
        /// 11, so each key must stay unique within its list.
        /// </summary>
        const uint READ_FILE__DigitalInput__ = 0;
        const uint WRITE_FILE__DigitalInput__ = 1;
        const uint DEBUG__DigitalInput__ = 2;
        const uint JSONFILE__Parameter__ = 10;
        const uint PROCESSORID__Parameter__ = 11;
        Crestron.Logos.SplusObjects.DigitalInput READ_FILE;
        Crestron.Logos.SplusObjects.DigitalInput WRITE_FILE;
        Crestron.Logos.SplusObjects.DigitalInput DEBUG;
        /// <summary>
        /// Created in `LogosSimplSharpInitialize`; every handler and `FunctionMain` call into it.
        /// </summary>
        PrivaVan.FileProcessor MYCLASS;
        Crestron.Logos.SplusObjects.StringParameter JSONFILE;
        Crestron.Logos.SplusObjects.UShortParameter PROCESSORID;
        /// <summary>
        /// Runs on each rising edge of `READ_FILE` and asks `MYCLASS` to read its file.
        /// </summary>
        object READ_FILE_OnPush_0 ( Object __EventInfo__ )
        
            { 
            // The cast happens before the `try`, so event info that is not `SignalEventArgs`
            // throws here without reaching `ObjectCatchHandler` or the `finally`.
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 68;
                MYCLASS . ReadFile ( ) ; 
                
                
                
                }
                catch(System.Exception __e__) { ObjectCatchHandler(__e__); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            // Handlers return the module itself.
            return this;
            
        }
        
    /// <summary>
    /// Runs on each rising edge of `WRITE_FILE` and asks `MYCLASS` to write its file.
    /// </summary>
    object WRITE_FILE_OnPush_1 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 73;
                MYCLASS . WriteFile ( ) ; 
                
                
                
                }
                catch(System.Exception __e__) { ObjectCatchHandler(__e__); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    /// <summary>
    /// Together with the release handler below, keeps debug in step with the `DEBUG` input: a push
    /// sets it to 1.
    /// </summary>
    object DEBUG_OnPush_2 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 78;
                MYCLASS . SetDebug ( (ushort)( 1 )) ; 
                
                
                
                }
                catch(System.Exception __e__) { ObjectCatchHandler(__e__); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    /// <summary>
    /// A release sets debug back to 0.
    /// </summary>
    object DEBUG_OnRelease_3 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 83;
                MYCLASS . SetDebug ( (ushort)( 0 )) ; 
                
                
                
                }
                catch(System.Exception __e__) { ObjectCatchHandler(__e__); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
/// <summary>
/// Runs the startup sequence once initialization is done, with any exception passed to
/// `ObjectCatchHandler`.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
        {
        Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        __context__.SourceCodeLine = 96;
        // Blocks until initialization is reported complete, so the parameter values read below are
        // available.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 98;
        // Passes the processor id as a ushort and the `JSONFILE` parameter text as a string.
        MYCLASS . ConfigureProcessor ( (ushort)( PROCESSORID  .Value ), JSONFILE  .ToString() ) ; 
        __context__.SourceCodeLine = 99;
        // Applies the input's current level at startup. For example, if `DEBUG` is already held
        // high, this calls `SetDebug(1)` even though no push event has occurred.
        MYCLASS . SetDebug ( (ushort)( DEBUG  .Value )) ; 
        
        
        }
        catch(System.Exception __e__) { ObjectCatchHandler(__e__); }
        finally { ObjectFinallyHandler(); }
    return __obj__;
    }
    
public override void LogosSplusInitialize()
    {
    // Supplies `InitialParametersClass` with the host-name resolver taken from this module's
    // socket info.
    SocketInfo __socketinfo__ = new SocketInfo( 1, this );
    InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
    _SplusNVRAM = new SplusNVRAM( this );
    
    READ_FILE = new Crestron.Logos.SplusObjects.DigitalInput( READ_FILE__DigitalInput__, this );
    m_DigitalInputList.Add( READ_FILE__DigitalInput__, READ_FILE );
    
    WRITE_FILE = new Crestron.Logos.SplusObjects.DigitalInput( WRITE_FILE__DigitalInput__, this );
    m_DigitalInputList.Add( WRITE_FILE__DigitalInput__, WRITE_FILE );
    
    DEBUG = new Crestron.Logos.SplusObjects.DigitalInput( DEBUG__DigitalInput__, this );
    m_DigitalInputList.Add( DEBUG__DigitalInput__, DEBUG );
    
    PROCESSORID = new Crestron.Logos.SplusObjects.UShortParameter( PROCESSORID__Parameter__, this );
    m_ParameterList.Add( PROCESSORID__Parameter__, PROCESSORID );
    
    JSONFILE = new Crestron.Logos.SplusObjects.StringParameter( JSONFILE__Parameter__, this );
    m_ParameterList.Add( JSONFILE__Parameter__, JSONFILE );
    
    
    // `READ_FILE` and `WRITE_FILE` respond only to pushes, while `DEBUG` gets both push and
    // release handlers so that it can turn debug on and off.
    READ_FILE.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( READ_FILE_OnPush_0, false ) );
    WRITE_FILE.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( WRITE_FILE_OnPush_1, false ) );
    DEBUG.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( DEBUG_OnPush_2, false ) );
    DEBUG.OnDigitalRelease.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( DEBUG_OnRelease_3, false ) );
    
    
    // Builds the attribute list of the empty NVRAM structure before it is published through
    // `NVRAM`.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
    }
    
/// <summary>
/// Creates the processor that all handlers and `FunctionMain` use.
/// </summary>
public override void LogosSimplSharpInitialize()
    {
    MYCLASS = new PrivaVan.FileProcessor();
    }
    
    /// <summary>
    /// Passes the instance name, reference id and string encoding straight to the base
    /// `SplusObject`.
    /// </summary>
    public UserModuleClass_DALVALOR ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
}
}
