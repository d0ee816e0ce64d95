using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_MULTI_TOGGLE_MEMORY_V2_01
{
    public class UserModuleClass_MULTI_TOGGLE_MEMORY_V2_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Inputs and outputs are numbered separately: INITIALIZE and BUSY take 0 in their lists,
        /// and the 1024 array members follow from 1 upward.
        /// </summary>
        private const uint INITIALIZE__DigitalInput__ = 0;
        private const uint DINPUT__DigitalInput__ = 1;
        private const uint BUSY__DigitalOutput__ = 0;
        private const uint DOUTPUT__DigitalOutput__ = 1;
        
        DigitalInput INITIALIZE;
        InOutArray<DigitalInput> DINPUT;
        DigitalOutput BUSY;
        InOutArray<DigitalOutput> DOUTPUT;
        /// <summary>
        /// Set only by FunctionMain, so it stays 0 until startup finishes, and an INITIALIZE push
        /// before then clears nothing.
        /// </summary>
        private UInt16 NUMINPUTS = 0;
        /// <summary>
        /// One field serves as the loop and array index for every handler and FunctionMain, so each
        /// handler loads it first before using it.
        /// </summary>
        private UInt16 I = 0;
        private SplusNVRAM _SplusNVRAM;
        private object DINPUT_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 89;
                // The 1-based position of the input that fired maps straight to the same slot in
                // MEMORY and DOUTPUT.
                I = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
                __context__.SourceCodeLine = 91;
                // Flips the stored bit; for example, MEMORY[3] of 0 becomes 1 on one push of
                // DINPUT[3], and back to 0 on the next.
                if ( Functions.TestForTrue  ( ( _SplusNVRAM.MEMORY[ I ])  ) ) 
                    {
                    __context__.SourceCodeLine = 93;
                    _SplusNVRAM.MEMORY [ I]  = (ushort) ( 0 ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 97;
                    _SplusNVRAM.MEMORY [ I]  = (ushort) ( 1 ) ; 
                    } 
                
                
                }
                
                catch (Exception __e__)
                
                    { ObjectCatchHandler(__e__); }
            finally
            
                { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    
    private object DINPUT_OnRelease_1 ( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 103;
            I = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 105;
            // Publishes the bit flipped by the preceding push, so after the first push and release
            // of DINPUT[3], DOUTPUT[3] goes from 0 to 1.
            DOUTPUT [ I]. Value = (ushort) ( _SplusNVRAM.MEMORY[ I] ) ; 
            
            }
            
            catch (Exception __e__)
            
                { ObjectCatchHandler(__e__); }
        finally
        
            { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
private object INITIALIZE_OnPush_2 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 110;
        // BUSY stays high while the stored bits and outputs are being cleared, and drops once the
        // loop ends.
        BUSY  .Value = (ushort) ( 1 ) ; 
        __context__.SourceCodeLine = 111;
        ushort __FN_FOREND_VAL__1 = (ushort)NUMINPUTS; 
        int __FN_FORSTEP_VAL__1 = (int)1; 
        // Runs for I = 1 through NUMINPUTS; with NUMINPUTS at 0 the test fails at once and nothing
        // is cleared.
        for ( I  = 1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= 1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= 1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
            { 
            __context__.SourceCodeLine = 113;
            _SplusNVRAM.MEMORY [ I]  = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 114;
            DOUTPUT [ I]. Value = (ushort) ( _SplusNVRAM.MEMORY[ I] ) ; 
            __context__.SourceCodeLine = 111;
            } 
        
        __context__.SourceCodeLine = 116;
        BUSY  .Value = (ushort) ( 0 ) ; 
        
        
        }
        
        catch (Exception __e__)
        
            { ObjectCatchHandler(__e__); }
    finally
    
        { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}
    
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 62;
        // The startup work runs only when the wait for initialization returns 0.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( WaitForInitializationComplete() == 0 ))  ) ) 
            { 
            __context__.SourceCodeLine = 64;
            I = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 66;
            ushort __FN_FOREND_VAL__1 = (ushort)1; 
            int __FN_FORSTEP_VAL__1 = (int)Functions.ToLongInteger( -( 1 ) ); 
            // Counts down from 1024 and stops at the first defined input, so NUMINPUTS ends as the
            // highest used index. With inputs wired up to 5 it stops at 5. If none is defined, the
            // step after 1 leaves it at 0.
            for ( NUMINPUTS  = 1024; (__FN_FORSTEP_VAL__1 > 0)  ? ( (NUMINPUTS  >= 1024) && (NUMINPUTS  <= __FN_FOREND_VAL__1) ) : ( (NUMINPUTS  <= 1024) && (NUMINPUTS  >= __FN_FOREND_VAL__1) ) ; NUMINPUTS  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 68;
                if ( Functions.TestForTrue  ( ( IsSignalDefined( DINPUT[ NUMINPUTS ] ) )  ) ) 
                    {
                    __context__.SourceCodeLine = 69;
                    break ; 
                    }
                
                __context__.SourceCodeLine = 66;
                } 
            
            __context__.SourceCodeLine = 72;
            ushort __FN_FOREND_VAL__2 = (ushort)NUMINPUTS; 
            int __FN_FORSTEP_VAL__2 = (int)1; 
            // Restores every used output from MEMORY, so the states held in NVRAM show again after
            // a restart without any new push.
            for ( I  = 1; (__FN_FORSTEP_VAL__2 > 0)  ? ( (I  >= 1) && (I  <= __FN_FOREND_VAL__2) ) : ( (I  <= 1) && (I  >= __FN_FOREND_VAL__2) ) ; I  += (ushort)__FN_FORSTEP_VAL__2) 
                { 
                __context__.SourceCodeLine = 74;
                DOUTPUT [ I]. Value = (ushort) ( _SplusNVRAM.MEMORY[ I] ) ; 
                __context__.SourceCodeLine = 72;
                } 
            
            __context__.SourceCodeLine = 78;
            __context__.SourceCodeLine = 79;
            // Reports the instance name and the input count found by the scan.
            Print( "ID: ({0}) NumInputs= {1:d}\r\n", GetSymbolInstanceName(), (short)NUMINPUTS) ;
            } 
        
        
        }
        
        catch (Exception __e__)
        
            { ObjectCatchHandler(__e__); }
        finally
        
            { ObjectFinallyHandler(); }
        return __obj__;
        
    }
    
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        // 1025 slots let indices 1 through 1024 be used directly; slot 0 is never touched by the
        // handlers.
        _SplusNVRAM.MEMORY = new ushort[ 1025 ];
        
        INITIALIZE = new DigitalInput( INITIALIZE__DigitalInput__, this );
        m_DigitalInputList.Add( INITIALIZE__DigitalInput__, INITIALIZE );
        
        DINPUT = new InOutArray<DigitalInput>( 1024, this );
        for( uint i = 0; i < 1024; i++ )
        {
            // Signal numbers run from 1 to 1024 as i goes from 0 to 1023, and the array members
            // sit at positions i+1.
            DINPUT[i+1] = new DigitalInput( DINPUT__DigitalInput__ + i, DINPUT__DigitalInput__, this );
            m_DigitalInputList.Add( DINPUT__DigitalInput__ + i, DINPUT[i+1] );
        }
        
        BUSY = new DigitalOutput( BUSY__DigitalOutput__, this );
        m_DigitalOutputList.Add( BUSY__DigitalOutput__, BUSY );
        
        DOUTPUT = new InOutArray<DigitalOutput>( 1024, this );
        for( uint i = 0; i < 1024; i++ )
        {
            DOUTPUT[i+1] = new DigitalOutput( DOUTPUT__DigitalOutput__ + i, this );
            m_DigitalOutputList.Add( DOUTPUT__DigitalOutput__ + i, DOUTPUT[i+1] );
        }
        
        
        // Every input gets the same push and release handlers, which tell the inputs apart only by
        // the index of the one that fired.
        for( uint i = 0; i < 1024; i++ )
            DINPUT[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DINPUT_OnPush_0, false ) );
            
        for( uint i = 0; i < 1024; i++ )
            DINPUT[i+1].OnDigitalRelease.Add( new InputChangeHandlerWrapper( DINPUT_OnRelease_1, false ) );
            
        INITIALIZE.OnDigitalPush.Add( new InputChangeHandlerWrapper( INITIALIZE_OnPush_2, false ) );
        
        // Builds the attribute list for the stored fields, and the next line hands the struct to
        // the base object as its NVRAM.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
    }
    
    public override void LogosSimplSharpInitialize()
    {
        
        
    }
    
    public UserModuleClass_MULTI_TOGGLE_MEMORY_V2_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    /// <summary>
    /// Returns 1 for a null reference and 0 otherwise.
    /// </summary>
    public int IsNull(object obj){ if (obj == null){return 1;}else {return 0;} }
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        [SplusStructAttribute(0, false, true)]
            public ushort [] MEMORY;
            
        
        public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
        
    }
    
    public class __CEvent__ : CEvent
    {
        public __CEvent__() {}
        public void Close() { base.Close(); }
        /// <summary>
        /// Like the other wrapper calls here, it turns the base boolean result into 1 or 0.
        /// </summary>
        public int Reset() { return base.Reset() ? 1 : 0; }
        public int Set() { return base.Set() ? 1 : 0; }
        public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
    }
    public class __CMutex__ : CMutex
    {
        public __CMutex__() {}
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        public int WaitForMutex() { return base.WaitForMutex() ?  1 : 0; }
    }
    
}

}
