/*
 * Polls a device over the TX$ and RX$ serial signals and spreads its per-entry status bytes over
 * two banks of 239 digital outputs. A POLL press sends up to three fixed request strings. How many
 * are sent depends on the highest entry found by the previous decode. Each accepted reply on RX$
 * is appended to a shared buffer and restarts a quiet-time wait. When replies stop for TIMEBUFF,
 * the wait callback decodes the buffer two bytes per entry, drives INPUT_F and ALARM_F, clears
 * both buffers and resizes TIMEBUFF for the next poll.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_BRIRITRO
{
    /// <summary>
    /// X, BUFF$, LASTADDR and TIMEBUFF are shared between the POLL handler, the RX$ handler and the
    /// wait callback, and each handler relies on the values the others leave behind.
    /// </summary>
    public class UserModuleClass_BRIRITRO : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        const uint POLL__DigitalInput__ = 0;
        const uint BUSY__DigitalOutput__ = 0;
        /// <summary>
        /// INPUT_F takes output indices 1 to 239 and ALARM_F starts at 240. The two banks therefore
        /// fill consecutive ranges 1–239 and 240–478 after BUSY at 0.
        /// </summary>
        const uint INPUT_F__DigitalOutput__ = 1;
        const uint ALARM_F__DigitalOutput__ = 240;
        const uint RX__DOLLAR____AnalogSerialInput__ = 0;
        const uint TX__DOLLAR____AnalogSerialOutput__ = 0;
        Crestron.Logos.SplusObjects.DigitalInput POLL;
        Crestron.Logos.SplusObjects.DigitalOutput BUSY;
        Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.DigitalOutput> INPUT_F;
        Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.DigitalOutput> ALARM_F;
        StringInput RX__DOLLAR__;
        StringOutput TX__DOLLAR__;
        /// <summary>
        /// Counts the accepted reply frames since the last decode. Its value picks how much of each
        /// frame is kept.
        /// </summary>
        ushort X = 0;
        ushort IARRAY = 0;
        /// <summary>
        /// Holds the highest flagged entry from the latest decode, and stays 0 until a decode finds
        /// one. It decides which of the extra requests COMMANDTYPE sends.
        /// </summary>
        ushort LASTADDR = 0;
        /// <summary>
        /// Sets the quiet time before decoding, in the unit the printout multiplies by 10 to get
        /// milliseconds.
        /// </summary>
        ushort TIMEBUFF = 0;
        /// <summary>
        /// Set to 1 for every entry ever seen flagged. Indices 1 to 255 are used.
        /// </summary>
        ushort [] CHKP;
        /// <summary>
        /// Only TYPE 11 sends anything; any other value just pulses BUSY.
        /// </summary>
        private ushort COMMANDTYPE (  SplusExecutionContext __context__, ushort TYPE , ushort ID ) 
            { 
            CrestronString COMMAND;
            COMMAND  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
            
            
            __context__.SourceCodeLine = 77;
            BUSY  .Value = (ushort) ( 1 ) ; 
            __context__.SourceCodeLine = 78;
            if( Functions.TestForTrue ( Functions.BoolToInt (TYPE == 11) ) ) 
                { 
                __context__.SourceCodeLine = 82;
                // The first request is always sent.
                COMMAND  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0000\u0001\u0000\u0064"  ) ; 
                __context__.SourceCodeLine = 83;
                MakeString ( TX__DOLLAR__ , "{0}", COMMAND ) ; 
                __context__.SourceCodeLine = 85;
                // The second request goes out when no decode has found an entry yet (0) or the
                // last one reached entry 100. For example, LASTADDR 57 sends only the first
                // request.
                if ( Functions.TestForTrue ( Functions.BoolToInt( Functions.TestForTrue ( Functions.BoolToInt (LASTADDR == 0) ) || Functions.TestForTrue ( Functions.BoolToInt (LASTADDR >= 100) ) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 87;
                    // The short pause spaces consecutive requests on TX$.
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 88;
                    COMMAND  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0000\u0065\u0000\u0064"  ) ; 
                    __context__.SourceCodeLine = 89;
                    MakeString ( TX__DOLLAR__ , "{0}", COMMAND ) ; 
                    } 
                
                
                __context__.SourceCodeLine = 92;
                // The third request is sent only when LASTADDR is 0 or at least 200.
                if ( Functions.TestForTrue ( Functions.BoolToInt( Functions.TestForTrue ( Functions.BoolToInt (LASTADDR == 0) ) || Functions.TestForTrue ( Functions.BoolToInt (LASTADDR >= 200) ) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 94;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 95;
                    COMMAND  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0000\u00C9\u0000\u0027"  ) ; 
                    __context__.SourceCodeLine = 96;
                    MakeString ( TX__DOLLAR__ , "{0}", COMMAND ) ; 
                    } 
                
                } 
            
            
            __context__.SourceCodeLine = 101;
            TYPE = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 102;
            // BUSY drops as soon as the requests are sent, not when replies arrive; decoding
            // happens later in the wait callback.
            BUSY  .Value = (ushort) ( 0 ) ; 
            
            return (ushort)( 0) ; 
            }
            
        /// <summary>
        /// The 512-byte capacity fits the largest fill of 200 + 200 + 78 = 478 bytes, which is 239
        /// two-byte entries.
        /// </summary>
        CrestronString BUFF__DOLLAR__;
        private WaitFunction CANCELBUFFERLONG_Callback;
        SplusNVRAM _SplusNVRAM = null;
        
object RX__DOLLAR___OnChange_0 ( Object __EventInfo__ )
    
    {
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
        __context__.SourceCodeLine = 129;
        // Accepts only frames that contain four zero bytes and have 3 at byte 8. Other frames are
        // ignored and do not restart the wait.
        if ( Functions.TestForTrue ( Functions.BoolToInt( Functions.TestForTrue ( Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ ) ) && Functions.TestForTrue ( Functions.BoolToInt ( Byte( RX__DOLLAR__ , (int)( 8 ) ) == 3 ) ) ) ) ) 
            { 
            __context__.SourceCodeLine = 131;
            X = (ushort) ( (X + 1) ) ; 
            __context__.SourceCodeLine = 132;
            // Frames 1 and 2 keep up to 200 bytes starting at position 10 and frame 3 keeps 78. A
            // fourth or later frame is counted but dropped.
            if ( Functions.TestForTrue ( Functions.BoolToInt( Functions.TestForTrue ( Functions.BoolToInt (X >= 1) ) && Functions.TestForTrue ( Functions.BoolToInt (X <= 2) ) ) ) ) 
                { 
                __context__.SourceCodeLine = 134;
                BUFF__DOLLAR__  .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid( RX__DOLLAR__ , (int)( 10 ) , (int)( 200 ) )  ) ; 
                } 
            
            else 
                {
                __context__.SourceCodeLine = 136;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (X == 3))  ) ) 
                    { 
                    __context__.SourceCodeLine = 138;
                    BUFF__DOLLAR__  .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid( RX__DOLLAR__ , (int)( 10 ) , (int)( 78 ) )  ) ; 
                    } 
                
                }
            
            __context__.SourceCodeLine = 141;
            // Creating and then retiming the named wait on every accepted frame pushes its expiry
            // out by TIMEBUFF, so the decode runs only after frames stop arriving for that long.
            CreateWait ( "CANCELBUFFERLONG" , TIMEBUFF , CANCELBUFFERLONG_Callback ) ;
            __context__.SourceCodeLine = 190;
            RetimeWait( TIMEBUFF, "CANCELBUFFERLONG" ) ; 
            } 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}
    
/// <summary>
/// Runs when the quiet time expires. It turns the collected bytes into output states and readies
/// the shared state for the next POLL.
/// </summary>
public void CANCELBUFFERLONG_CallbackFn(object stateInfo)
{
    
    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        // Removing the wait from the list lets the next accepted frame create it again.
        __LocalWait__.RemoveFromList();
        
        ushort R = 0;
        ushort I = 0;
        
        
        __context__.SourceCodeLine = 146;
        // Resetting X makes the next poll's first frame land in slot 1 again.
        X = (ushort) ( 0 ) ; 
        __context__.SourceCodeLine = 147;
        R = (ushort) ( 0 ) ; 
        __context__.SourceCodeLine = 149;
        __context__.SourceCodeLine = 153;
        ushort __FN_FOREND_VAL__1 = (ushort)Functions.Length( BUFF__DOLLAR__ ); 
        ushort __FN_FORSTEP_VAL__1 = (ushort)2; 
        // Steps over odd positions 1, 3, 5 and so on, one per two-byte entry. An empty buffer runs
        // no iterations, and LASTADDR then keeps its old value.
        for ( I  = 1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= 1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= 1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
            { 
            __context__.SourceCodeLine = 155;
            // Bit 7 of an entry's first byte marks it as present. Entries without that bit leave
            // their outputs unchanged.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (Bit( BUFF__DOLLAR__ , (int)( I ) , (int)( 7 ) ) == 1))  ) ) 
                { 
                __context__.SourceCodeLine = 157;
                // Maps a position to its entry number: I=1 gives 1, I=3 gives 2, I=477 gives 239.
                // The walk is ascending, so LASTADDR ends as the highest flagged entry.
                R = (ushort) ( (((I + 1)) / (2)) ) ; 
                __context__.SourceCodeLine = 158;
                LASTADDR = (ushort) ( (((I + 1)) / (2)) ) ; 
                __context__.SourceCodeLine = 159;
                CHKP [ R]  = (ushort) ( 1 ) ; 
                __context__.SourceCodeLine = 161;
                __context__.SourceCodeLine = 166;
                // Bit 0 of the second byte drives INPUT_F and bit 1 drives ALARM_F for the same
                // entry.
                INPUT_F[ R ] . Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (I + 1) ) , (int)( 0 ) ) ) ; 
                __context__.SourceCodeLine = 167;
                ALARM_F[ R ] . Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (I + 1) ) , (int)( 1 ) ) ) ; 
                } 
            
            __context__.SourceCodeLine = 153;
            } 
        
        __context__.SourceCodeLine = 171;
        Print( "TimeBuff= {0:d}ms\r\n", (short)((TIMEBUFF*10)) ) ; 
        __context__.SourceCodeLine = 173;
        // Emptied here so the next poll's frames append to a clean buffer.
        BUFF__DOLLAR__  .UpdateValue ( ""  ) ; 
        __context__.SourceCodeLine = 174;
        // The quiet time scales with how far the device reports. LASTADDR 150 gives TIMEBUFF 15
        // and 230 gives 23; anything below 100 gives 1.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (LASTADDR >= 100))  ) ) 
            { 
            __context__.SourceCodeLine = 176;
            TIMEBUFF = (ushort) ( (LASTADDR / 10) ) ; 
            } 
        
        else 
            {
            __context__.SourceCodeLine = 180;
            TIMEBUFF = (ushort) ( 1 ) ; 
            }
        
        __context__.SourceCodeLine = 183;
        __context__.SourceCodeLine = 187;
        // Clears leftover RX$ bytes so they cannot join the next poll's first frame.
        Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    
}
    
/// <summary>
/// A POLL press starts one poll cycle through COMMANDTYPE with type 11.
/// </summary>
object POLL_OnPush_1 ( Object __EventInfo__ )
    
    {
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
        __context__.SourceCodeLine = 198;
        COMMANDTYPE (  __context__ , (ushort)( 11 ), (ushort)( 0 ) ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}
    
/// <summary>
/// Sets the starting state once initialization completes, before any poll.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    ushort R = 0;
    
    
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 111;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (WaitForInitializationComplete() == 0))  ) ) 
            { 
            __context__.SourceCodeLine = 113;
            X = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 114;
            IARRAY = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 115;
            LASTADDR = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 116;
            // The first poll waits 30 units, because no decode has sized TIMEBUFF yet.
            TIMEBUFF = (ushort) ( 30 ) ; 
            __context__.SourceCodeLine = 118;
            ushort __FN_FOREND_VAL__1 = (ushort)255; 
            ushort __FN_FORSTEP_VAL__1 = (ushort)1; 
            // Clears CHKP entries 1 to 255; index 0 is never written by the decode.
            for ( R  = 1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (R  >= 1) && (R  <= __FN_FOREND_VAL__1) ) : ( (R  <= 1) && (R  >= __FN_FOREND_VAL__1) ) ; R  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 120;
                CHKP [ R]  = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 118;
                } 
            
            } 
        
        
        
        
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    return __obj__;
    
} 

/// <summary>
/// Builds every signal and buffer and binds them to their indices. The handlers are attached last,
/// after everything they touch exists.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    // Sized 256 so that 1-based indices up to 255 are valid.
    CHKP  = new ushort[ 256 ];
    BUFF__DOLLAR__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 512, this );
    
    POLL = new Crestron.Logos.SplusObjects.DigitalInput( POLL__DigitalInput__, this );
    m_DigitalInputList.Add( POLL__DigitalInput__, POLL );
    
    BUSY = new Crestron.Logos.SplusObjects.DigitalOutput( BUSY__DigitalOutput__, this );
    m_DigitalOutputList.Add( BUSY__DigitalOutput__, BUSY );
    
    // The output arrays are 1-based: element i+1 is bound to output index INPUT_F__DigitalOutput__
    // + i.
    INPUT_F = new Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.DigitalOutput>( 239, this );
    for( uint i = 0; i < 239; i++ )
        {
        INPUT_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( INPUT_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( INPUT_F__DigitalOutput__ + i, INPUT_F[i+1] );
        }
        
    ALARM_F = new Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.DigitalOutput>( 239, this );
    for( uint i = 0; i < 239; i++ )
        {
        ALARM_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( ALARM_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( ALARM_F__DigitalOutput__ + i, ALARM_F[i+1] );
        }
        
    RX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringInput( RX__DOLLAR____AnalogSerialInput__, 255, this );
    m_StringInputList.Add( RX__DOLLAR____AnalogSerialInput__, RX__DOLLAR__ );
    
    TX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( TX__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( TX__DOLLAR____AnalogSerialOutput__, TX__DOLLAR__ );
    
    CANCELBUFFERLONG_Callback = new WaitFunction( CANCELBUFFERLONG_CallbackFn );
    
    
    
    // Attaches the two event handlers that drive the whole poll cycle.
    RX__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( RX__DOLLAR___OnChange_0, false ) );
    POLL.OnDigitalPush.Add( new InputChangeHandlerWrapper( POLL_OnPush_1, false ) );
    
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

public override void LogosSimplSharpInitialize()
{
    
    
}

public UserModuleClass_BRIRITRO ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}

/// <summary>
/// Returns 1 for null and 0 otherwise.
/// </summary>
public int IsNull ( object obj ){ return (obj == null) ? 1 : 0; }



[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
    
    
}

/// <summary>
/// Re-exposes the event methods with int results, 1 for true and 0 for false.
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
/// Re-exposes the mutex wait with an int result, 1 when acquired and 0 otherwise.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() {}
    public new void Close() { base.Close(); }
    public new void ReleaseMutex() { base.ReleaseMutex(); }
    public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
}
}
}
