/*
 * Controls up to 255 thermostat records over a byte-frame serial link. Per-index digital and
 * analog inputs become fixed-format 12-byte write frames on TX$, and a POLL push sends a series of
 * fixed read frames whose replies are decoded into per-index feedback outputs. Replies on RX$ are
 * sorted by byte 8. Write echoes are decoded one tick later, using the NUMCOM and IARRAY values
 * left by the last command. Poll replies are appended to BUFF$ until a TIMEBUFF wait expires, and
 * CANCELBUFFERLONG then parses them in 8-byte records. That parse fills CHKP, which gates every
 * command handler, and caches the flag and setpoint words that later writes merge into one 16-bit
 * value.
 */
using System;
using Crestron;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_SYVIDEX
{
    /// <summary>
    /// All handlers run on this one instance and share its fields, so IARRAY, NUMCOM, COMMAND and
    /// the cached arrays carry state from a command or poll into the wait callbacks that run
    /// afterwards.
    /// </summary>
    public class UserModuleClass_SYVIDEX : SplusObject
    {
        /// <summary>
        /// Structure with no members; one instance is built in LogosSplusInitialize, registered
        /// with PopulateCustomAttributeList and exposed as NVRAM.
        /// </summary>
        [SplusStruct( -1, true, false )]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
            
		}
		/// <summary>
		/// Wraps CEvent so Reset, Set and Wait report their boolean results as 1 or 0 integers.
		/// </summary>
		public class __CEvent__ : CEvent
		{
			public __CEvent__() {}
			public void Close() { base.Close(); }
			public int Reset() { return (base.Reset() == true) ? 1 : 0; }
			public int Set() { return (base.Set() == true) ? 1 : 0; }
			public int Wait( int timeOutInMs ) { return (base.Wait( timeOutInMs ) == true) ? 1 : 0; }
		}
		/// <summary>
		/// Wraps CMutex so WaitForMutex reports its boolean result as 1 or 0.
		/// </summary>
		public class __CMutex__ : CMutex
		{
			public __CMutex__() {}
			public void Close() { base.Close(); }
			public void ReleaseMutex() { base.ReleaseMutex(); }
			public int WaitForMutex() { return (base.WaitForMutex() == true) ? 1 : 0; }
		}
		/// <summary>
		/// Returns 1 when obj is null and 0 otherwise.
		/// </summary>
		public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
		
/// <summary>
/// Builds and sends one frame on TX$ for command TYPE (1 to 8) and thermostat index ID, holding
/// BUSY high for the whole send. Types 1, 2 and 7 write the cached setpoint plus on/off flag to
/// word ADDR+1. Types 3 to 6 write the cached lock and heat flags to word ADDR+3. Type 8 sends the
/// poll series. Callers must update the cached arrays before calling, because the frame value is
/// read from them here.
/// </summary>
private ushort COMMANDTYPE (  SplusExecutionContext __context__, ushort TYPE , ushort ID ) 
    { 
    CrestronString BUFF;
    // Scratch frame of up to 255 ASCII bytes; it is cleared and rebuilt on every call.
    BUFF  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
    
    ushort TEMP = 0;
    
    ushort ADDR = 0;
    
    
    __context__.SourceCodeLine = 110;
    ADDR = (ushort) ( ID ) ; 
    __context__.SourceCodeLine = 112;
    // Spaces thermostats four words apart starting at 1. For ID 3: (3-1)*4+1 = 9.
    ADDR = (ushort) ( (ADDR - 1) * 4 + 1 ) ; 
    __context__.SourceCodeLine = 113;
    // Adds the base OFFSET (1024 after FunctionMain) plus 3. For ID 1 this gives 1+1024+3 = 1028;
    // for ID 3 it gives 9+1027 = 1036. The largest ID, 255, gives 2044, so ADDR+3 stays at 2047.
    ADDR = (ushort) ( (ADDR + OFFSET + 3) ) ; 
    __context__.SourceCodeLine = 114;
    // BUSY stays high until the end of the method, which includes every Delay in the poll branch.
    BUSY  .Value = (ushort) ( 1 ) ; 
    __context__.SourceCodeLine = 115;
    BUFF  .UpdateValue ( ""  ) ; 
    __context__.SourceCodeLine = 117;
    
        {
        // TYPE picks one branch; a value outside 1 to 8 sends nothing, and BUSY is only pulsed.
        int __SPLS_TMPVAR__SWTCH_1__ = ((int)TYPE);
        
            { 
            if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 1 ) ) ) 
                {
                __context__.SourceCodeLine = 121;
                // Adds the ONOFF flag (0 or 8192) to the cached setpoint. For setpoint 300 with
                // the thermostat on: 300+8192 = 8492 = 0x212C, so the flag lands in bit 5 of the
                // high byte, the same bit the poll parser reads into THERM_ON_F.
                TEMP = (ushort) ( (ISETPOINT[ (ID) ] + ONOFF[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 122;
                // Frame layout: a fixed 8-byte prefix, then the address high and low bytes at
                // positions 9 and 10, then the value high and low bytes at 11 and 12. For ID 1 the
                // address is 1029, sent as 0x04 0x05. The short-wait callback reads the echoed
                // value back from positions 11 and 12.
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 123;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 2 ) ) ) 
                {
                __context__.SourceCodeLine = 128;
                // Same frame as type 1; THERM_OFF has already set ONOFF to 0, so only the bare
                // setpoint is written.
                TEMP = (ushort) ( (ISETPOINT[ (ID) ] + ONOFF[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 129;
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 130;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 3 ) ) ) 
                {
                __context__.SourceCodeLine = 135;
                // Merges the lock flag (16384, bit 6 of the high byte) with the heat flag (4096,
                // bit 4 of the high byte). With both set the value is 20480 = 0x5000. The low byte
                // is always zero because those are the only values these arrays take.
                TEMP = (ushort) ( (LOCKUNLOCK[ (ID) ] + HEATCOOL[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 136;
                // Targets word ADDR+3. For ID 1 that is 1031, sent as 0x04 0x07.
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 137;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 4 ) ) ) 
                {
                __context__.SourceCodeLine = 142;
                // Same frame as type 3; THERM_UNLOCK has already cleared LOCKUNLOCK, so the
                // current heat flag is written without the lock bit.
                TEMP = (ushort) ( (LOCKUNLOCK[ (ID) ] + HEATCOOL[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 143;
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 144;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 5 ) ) ) 
                {
                __context__.SourceCodeLine = 149;
                // Same frame as types 3 and 4; HEAT has already set HEATCOOL to 4096, and the
                // cached lock flag is carried along unchanged.
                TEMP = (ushort) ( (LOCKUNLOCK[ (ID) ] + HEATCOOL[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 150;
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 151;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 6 ) ) ) 
                {
                __context__.SourceCodeLine = 156;
                // Same frame again; COOL has already cleared HEATCOOL, so bit 4 is sent as zero
                // while the lock bit keeps its cached value.
                TEMP = (ushort) ( (LOCKUNLOCK[ (ID) ] + HEATCOOL[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 157;
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 3) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 158;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 7 ) ) ) 
                {
                __context__.SourceCodeLine = 163;
                // Setpoint write from TIMEOUTSP, laid out like type 1; ISETPOINT was refreshed
                // from the SETPOINT input just before this call.
                TEMP = (ushort) ( (ISETPOINT[ (ID) ] + ONOFF[ (ID) ]) ) ; 
                __context__.SourceCodeLine = 164;
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006" + Functions.Chr( (Functions.High( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.Low( (ushort)( (ADDR + 1) ) )) ) + Functions.Chr( (Functions.High( TEMP )) ) + Functions.Chr( (Functions.Low( TEMP )) )  ) ; 
                __context__.SourceCodeLine = 165;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                } 
            
            else if (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 8 ) ) ) 
                {
                __context__.SourceCodeLine = 170;
                // The first poll frame is always sent, even when ID is 0 and the ADDR arithmetic
                // above has wrapped, because this branch never uses ADDR.
                BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0004\u0004\u0000\u0078"  ) ; 
                __context__.SourceCodeLine = 171;
                MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                __context__.SourceCodeLine = 173;
                // Each further frame is sent only if no record has been seen yet (LASTADDR 0) or
                // if the highest present index reached its threshold. The thresholds step by 30,
                // matching the 240 bytes (30 eight-byte records) kept from each reply. Example:
                // LASTADDR 45 passes only this test, so two frames go out; LASTADDR 0 sends all
                // seven.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 30) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 175;
                    // Pauses between frames so they leave TX$ as separate sends; the thread blocks
                    // here, and BUSY stays high.
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 176;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0004\u007C\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 177;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 180;
                // Third frame, needed once the highest index seen is 60 or more.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 60) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 182;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 183;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0004\u00F4\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 184;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 187;
                // Fourth frame, for indices from 90.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 90) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 189;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 190;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0005\u006C\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 191;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 194;
                // Fifth frame, for indices from 120.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 120) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 196;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 197;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0005\u00E4\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 198;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 201;
                // Sixth frame, for indices from 150.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 150) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 203;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 204;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0006\u005C\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 205;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 208;
                // Seventh frame, for indices from 180.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 180) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 210;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 211;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0006\u00D4\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 212;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                __context__.SourceCodeLine = 215;
                // Last frame, for indices from 210. With seven frames and 30 records each, indices
                // up to 210 are covered at 240 bytes per reply.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (LASTADDR == 0) || (LASTADDR >= 210) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 217;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 218;
                    BUFF  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0007\u004C\u0000\u0078"  ) ; 
                    __context__.SourceCodeLine = 219;
                    MakeString ( TX__DOLLAR__ , "{0}", BUFF ) ; 
                    } 
                
                } 
            
            } 
        
        }
        
    __context__.SourceCodeLine = 224;
    // Changes only the local parameter copy and has no effect outside this call.
    TYPE = (ushort) ( 0 ) ; 
    __context__.SourceCodeLine = 225;
    // Drops BUSY only after every frame, including all delayed poll frames, has been handed to
    // TX$.
    BUSY  .Value = (ushort) ( 0 ) ; 
    
    // Always returns 0, and no caller uses the result.
    return (ushort)( 0) ; 
    
    }
    
/// <summary>
/// Startup routine. Once initialization is complete it sets the address base, timer and counters,
/// and clears every CHKP entry, so no thermostat accepts commands until a poll reply has shown it.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    ushort I = 0;
    
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 234;
        // Initialization runs only when WaitForInitializationComplete returns 0.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (WaitForInitializationComplete() == 0)) ) ) 
            { 
            __context__.SourceCodeLine = 236;
            // Base added to every computed register address in COMMANDTYPE.
            OFFSET = (ushort) ( 1024 ) ; 
            __context__.SourceCodeLine = 237;
            IARRAY = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 238;
            // Starting length of the long parse wait; CANCELBUFFERLONG replaces it after each poll
            // parse.
            TIMEBUFF = (ushort) ( 80 ) ; 
            __context__.SourceCodeLine = 239;
            // Zero makes the first poll send all seven frames, because no thermostat count is
            // known yet.
            LASTADDR = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 240;
            NUMCOM = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 241;
            // Zero lets POLL pushes send; the setpoint debounce sets it to 1 to hold polling off.
            COMMAND = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 242;
            // X counts poll replies in the current cycle and is reset when the long wait fires.
            X = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 243;
            BUFF__DOLLAR__  .UpdateValue ( ""  ) ; 
            __context__.SourceCodeLine = 245;
            ushort __FN_FORSTART_VAL__1 = (ushort) ( 1 ) ;
            ushort __FN_FOREND_VAL__1 = (ushort)255; 
            int __FN_FORSTEP_VAL__1 = (int)1; 
            // Walks indices 1 to 255 and clears CHKP for each; index 0 is not touched.
            for ( I  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 247;
                CHKP[ (I) ] = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 245;
                } 
            
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    return __obj__;
    }
    
/// <summary>
/// Sorts each RX$ change by byte 8 of the buffer, and only when four zero bytes are found in it.
/// The value 6 matches byte 8 of the write frames, so it arms the short wait. The value 3 matches
/// byte 8 of the poll frames, so the payload is buffered and the long wait is armed.
/// </summary>
object RX__DOLLAR___OnChange_0 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 256;
        // Find returns a nonzero position when the four-zero pattern occurs anywhere in RX$, so
        // both conditions must hold.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ ) ) && Functions.TestForTrue ( Functions.BoolToInt (Byte( RX__DOLLAR__ , (int)( 8 ) ) == 6) ) )) ) ) 
            { 
            __context__.SourceCodeLine = 258;
            // Runs CANCELBUFFERSHORT one tick after the echo arrives.
            CreateWait ( "CANCELBUFFERSHORT" , 1 , CANCELBUFFERSHORT_Callback ) ; 
            __context__.SourceCodeLine = 283;
            // RetimeWait restarts the named wait, so several RX$ changes in a row lead to one
            // decode, taken from the latest buffer.
            RetimeWait ( 1, "CANCELBUFFERSHORT"  ) ; 
            } 
        
        else 
            { 
            __context__.SourceCodeLine = 286;
            // Poll replies are recognised by byte 8 equal to 3, the same byte the poll frames
            // carry at that position.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ ) ) && Functions.TestForTrue ( Functions.BoolToInt (Byte( RX__DOLLAR__ , (int)( 8 ) ) == 3) ) )) ) ) 
                { 
                __context__.SourceCodeLine = 288;
                // X is reset to 0 only in CANCELBUFFERLONG, so it counts the replies that arrived
                // since the last parse.
                X = (ushort) ( (X + 1)  ) ; 
                __context__.SourceCodeLine = 289;
                // At most eight replies are kept per cycle. Eight times 240 is 1920 bytes, which
                // fits within BUFF$'s 2048.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (X >= 1) && (X <= 8) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 291;
                    // Keeps up to 240 bytes from position 10 onward and appends them in arrival
                    // order. The parser maps records by their position in BUFF$, so the index
                    // numbering holds only when each earlier reply contributed the full 240 bytes.
                    BUFF__DOLLAR__  .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid( RX__DOLLAR__ , 10, 240 )  ) ; 
                    } 
                
                __context__.SourceCodeLine = 294;
                // The parse runs TIMEBUFF ticks after the reply that arrived last.
                CreateWait ( "CANCELBUFFERLONG" , TIMEBUFF , CANCELBUFFERLONG_Callback ) ; 
                __context__.SourceCodeLine = 446;
                // Each new reply restarts the countdown, so a slower device still gets all of its
                // replies into one parse.
                RetimeWait ( (int)TIMEBUFF, "CANCELBUFFERLONG"  ) ; 
                } 
            
            } 
        
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Decodes the echo of the last write, using NUMCOM to choose which feedback outputs to update and
/// IARRAY to choose the index. Both must still hold the values set by the handler that sent the
/// write. RX$ is cleared afterwards, so the next reply is read from byte 1.
/// </summary>
public void CANCELBUFFERSHORT_CallbackFn( object stateInfo )
{
    
        try
        {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            // Takes this wait off the active list before doing its work.
            __LocalWait__.RemoveFromList();
            
            ushort SIGN = 0;
            
            ushort HI = 0;
            
            ushort LW = 0;
            
            
            __context__.SourceCodeLine = 264;
            // NUMCOM 1, 2 and 7 mean the write carried a setpoint and on/off word.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( ((NUMCOM == 1) || (NUMCOM == 2)) || (NUMCOM == 7) )) ) ) 
                { 
                __context__.SourceCodeLine = 266;
                // Only bit 0 of the echoed high byte is taken for the setpoint; the flag bits
                // above it are dropped.
                SIGN = (ushort) ( (Byte( RX__DOLLAR__ , (int)( 11 ) ) & 1)  ) ; 
                __context__.SourceCodeLine = 267;
                HI = (ushort) ( Byte( RX__DOLLAR__ , (int)( 12 ) ) ) ; 
                __context__.SourceCodeLine = 268;
                // Rebuilds a 9-bit setpoint. For echoed bytes 0x21 0x2C: SIGN = 1 and HI = 44, so
                // LW = 256+44 = 300.
                LW = (ushort) ( ((SIGN * 256) + HI)  ) ; 
                __context__.SourceCodeLine = 269;
                // The mask keeps 0 to 511; in the example the result stays 300.
                SETPOINT_F [ IARRAY] .Value = (ushort) ( (LW & 511)  ) ; 
                __context__.SourceCodeLine = 271;
                // Bit 5 of the high byte is the bit that the 8192 ONOFF flag sets in the outgoing
                // frame.
                THERM_ON_F [ IARRAY] .Value = (ushort) ( Bit( RX__DOLLAR__ , (int)( 11 ), (int)( 5 ) ) ) ; 
                __context__.SourceCodeLine = 272;
                // Refreshes the cached setpoint, so later writes for this index start from the
                // echoed value.
                ISETPOINT[ (IARRAY) ] = (ushort) ( SETPOINT_F[ IARRAY ] .Value ) ; 
                } 
            
            else 
                { 
                __context__.SourceCodeLine = 274;
                // NUMCOM 3 to 6 mean the write carried the lock and heat word.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (NUMCOM >= 3) && (NUMCOM <= 6) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 276;
                    // Bit 6 is where the 16384 lock flag lands in the high byte.
                    THERM_LOCK_F [ IARRAY] .Value = (ushort) ( Bit( RX__DOLLAR__ , (int)( 11 ), (int)( 6 ) ) ) ; 
                    __context__.SourceCodeLine = 277;
                    // Bit 4 is where the 4096 heat flag lands.
                    HEAT_F [ IARRAY] .Value = (ushort) ( Bit( RX__DOLLAR__ , (int)( 11 ), (int)( 4 ) ) ) ; 
                    __context__.SourceCodeLine = 278;
                    // COOL_F is always the inverse of HEAT_F.
                    COOL_F [ IARRAY] .Value = (ushort) ( Functions.Not( HEAT_F[ IARRAY ] .Value )  ) ; 
                    } 
                
                } 
            
            __context__.SourceCodeLine = 281;
            // Clearing RX$ makes the next frame start at byte 1; otherwise the byte 8 test in the
            // RX$ handler would read old data.
            Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
            
        }
        catch (Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        
}

/// <summary>
/// Parses BUFF$ as consecutive 8-byte records after the poll replies stop arriving. Records with
/// bit 7 of their first byte set are decoded into that index's feedback outputs and cached flags,
/// and the index is marked in CHKP. It then derives the next TIMEBUFF from the highest present
/// index and clears both buffers for the next cycle.
/// </summary>
public void CANCELBUFFERLONG_CallbackFn( object stateInfo )
{
    
        try
        {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            __LocalWait__.RemoveFromList();
            
            ushort L = 0;
            
            ushort TP = 0;
            
            ushort TS = 0;
            
            ushort TEMP = 0;
            
            ushort SIGN = 0;
            
            ushort HI = 0;
            
            ushort LW = 0;
            
            ushort I = 0;
            
            
            __context__.SourceCodeLine = 306;
            __context__.SourceCodeLine = 310;
            // Starts the reply count over for the next poll cycle.
            X = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 311;
            I = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 313;
            ushort __FN_FORSTART_VAL__1 = ((ushort)1) ;
            ushort __FN_FOREND_VAL__1 = (ushort)Functions.Length( BUFF__DOLLAR__ ); 
            int __FN_FORSTEP_VAL__1 = (int)8; 
            // L takes the values 1, 9, 17 and so on up to the length of BUFF$, giving the first
            // byte of each record. An empty BUFF$ skips the loop, and LASTADDR keeps its old
            // value.
            for ( L  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (L >= __FN_FORSTART_VAL__1) && (L <= __FN_FOREND_VAL__1) ) : ( (L <= __FN_FORSTART_VAL__1) && (L >= __FN_FOREND_VAL__1) ) ; L  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 315;
                // Bit 7 of the record's first byte marks the record as present; absent records are
                // skipped, and their outputs and CHKP keep their previous values.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (Bit( BUFF__DOLLAR__ , (int)( L ), (int)( 7 ) ) == 1) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 317;
                    // Converts the record position to an index: L 1 gives 1, L 9 gives 2, and L 17
                    // gives 3.
                    I = (ushort) ( ((L + 7) / 8)  ) ; 
                    __context__.SourceCodeLine = 318;
                    // The loop runs in ascending order, so LASTADDR ends as the highest present
                    // index. The poll branch and the TIMEBUFF update both use it.
                    LASTADDR = (ushort) ( ((L + 7) / 8)  ) ; 
                    __context__.SourceCodeLine = 319;
                    // Once set, CHKP stays 1 for this index, and the command handlers for it
                    // become active.
                    CHKP[ (I) ] = (ushort) ( 1 ) ; 
                    __context__.SourceCodeLine = 321;
                    // Bit 1 of the first byte selects the sign treatment for the temperature.
                    TEMPSIGN [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( L ), (int)( 1 ) ) ) ; 
                    __context__.SourceCodeLine = 323;
                    TP = (ushort) ( Byte( BUFF__DOLLAR__ , (int)( L ) ) ) ; 
                    __context__.SourceCodeLine = 324;
                    TS = (ushort) ( Byte( BUFF__DOLLAR__ , (int)( (L + 1) ) ) ) ; 
                    __context__.SourceCodeLine = 325;
                    // Joins the first two bytes big-endian. For bytes 0x87 0xFF: 0x87*256+0xFF =
                    // 0x87FF.
                    TEMP = (ushort) ( ((TP * 256) + TS)  ) ; 
                    __context__.SourceCodeLine = 327;
                    if ( Functions.TestForTrue  ( ( TEMPSIGN[ I ] .Value) ) ) 
                        { 
                        __context__.SourceCodeLine = 329;
                        // Keeps the low 11 bits; in the example 0x87FF becomes 0x7FF = 2047.
                        TEMP = (ushort) ( (TEMP & 2047)  ) ; 
                        __context__.SourceCodeLine = 330;
                        // Sign branch: 2048 minus the masked value, so 2047 becomes 1. A masked
                        // value of 0 would give 2048.
                        TEMP = (ushort) ( (2047 - TEMP + 1)  ) ; 
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 334;
                        // Without the sign bit the masked 11-bit value is output directly. Bytes
                        // 0x80 0x32 give 0x032 = 50.
                        TEMP = (ushort) ( (TEMP & 2047)  ) ; 
                        } 
                    
                    __context__.SourceCodeLine = 336;
                    TEMP_F [ I] .Value = (ushort) ( TEMP ) ; 
                    __context__.SourceCodeLine = 338;
                    __context__.SourceCodeLine = 342;
                    // The setpoint takes bit 0 of byte L+2 as its ninth bit, the same layout as
                    // the write echo.
                    SIGN = (ushort) ( (Byte( BUFF__DOLLAR__ , (int)( (L + 2) ) ) & 1)  ) ; 
                    __context__.SourceCodeLine = 343;
                    HI = (ushort) ( Byte( BUFF__DOLLAR__ , (int)( (L + 3) ) ) ) ; 
                    __context__.SourceCodeLine = 344;
                    // For bytes 0x21 0x2C at L+2 and L+3 this gives 256+44 = 300.
                    LW = (ushort) ( ((SIGN * 256) + HI)  ) ; 
                    __context__.SourceCodeLine = 345;
                    SETPOINT_F [ I] .Value = (ushort) ( (LW & 511)  ) ; 
                    __context__.SourceCodeLine = 347;
                    __context__.SourceCodeLine = 351;
                    // Caches the decoded setpoint so later on/off writes resend it unchanged.
                    ISETPOINT[ (I) ] = (ushort) ( SETPOINT_F[ I] .Value ) ; 
                    __context__.SourceCodeLine = 353;
                    // Bits 4 and 5 of byte L+7 give a value from 0 to 3. For 0x20: (0x20 & 48)/16
                    // = 2.
                    FAN_F [ I] .Value = (ushort) ( ((Byte( BUFF__DOLLAR__ , (int)( (L + 7) ) ) & 48) / 16)  ) ; 
                    __context__.SourceCodeLine = 354;
                    // Bit 5 of byte L+2 is the same bit the 8192 ONOFF flag sets in setpoint
                    // writes.
                    THERM_ON_F [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (L + 2) ), (int)( 5 ) ) ) ; 
                    __context__.SourceCodeLine = 355;
                    // Bits 6 and 4 of byte L+6 match the positions that the 16384 and 4096 flags
                    // occupy in the high byte of ADDR+3 writes.
                    THERM_LOCK_F [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (L + 6) ), (int)( 6 ) ) ) ; 
                    __context__.SourceCodeLine = 356;
                    HEAT_F [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (L + 6) ), (int)( 4 ) ) ) ; 
                    __context__.SourceCodeLine = 357;
                    COOL_F [ I] .Value = (ushort) ( Functions.Not( HEAT_F[ I ] .Value )  ) ; 
                    __context__.SourceCodeLine = 358;
                    // Bit 0 of byte L+6.
                    WINDOW_F [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (L + 6) ), (int)( 0 ) ) ) ; 
                    __context__.SourceCodeLine = 359;
                    // Bit 6 of byte L+5 selects the sign treatment for the offset.
                    OFFSETSIGN [ I] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int)( (L + 5) ), (int)( 6 ) ) ) ; 
                    __context__.SourceCodeLine = 361;
                    if ( Functions.TestForTrue  ( ( OFFSETSIGN[ I ] .Value) ) ) 
                        { 
                        __context__.SourceCodeLine = 363;
                        // Masking with 63 excludes the sign bit itself. For 0x7E the masked value
                        // is 62.
                        OFFSET_F [ I] .Value = (ushort) ( (Byte( BUFF__DOLLAR__ , (int)( (L + 5) ) ) & 63)  ) ; 
                        __context__.SourceCodeLine = 364;
                        // Sign branch: 64 minus the masked value, so 62 becomes 2, and a masked 0
                        // gives 64.
                        OFFSET_F [ I] .Value = (ushort) ( (63 - OFFSET_F[ I ] .Value + 1)  ) ; 
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 368;
                        // Without the sign bit the low 6 bits are output directly, so 0x05 gives
                        // 5.
                        OFFSET_F [ I] .Value = (ushort) ( (Byte( BUFF__DOLLAR__ , (int)( (L + 5) ) ) & 63)  ) ; 
                        } 
                    
                    __context__.SourceCodeLine = 371;
                    __context__.SourceCodeLine = 376;
                    if ( Functions.TestForTrue  ( ( THERM_ON_F[ I ] .Value) ) ) 
                        { 
                        __context__.SourceCodeLine = 378;
                        // Caches the on flag as 8192, ready to add to the setpoint in type 1, 2
                        // and 7 frames.
                        ONOFF[ (I) ] = (ushort) ( 8192 ) ; 
                        __context__.SourceCodeLine = 380;
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 386;
                        ONOFF[ (I) ] = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 388;
                        } 
                    
                    __context__.SourceCodeLine = 393;
                    if ( Functions.TestForTrue  ( ( THERM_LOCK_F[ I ] .Value) ) ) 
                        { 
                        __context__.SourceCodeLine = 395;
                        // Caches the lock flag as 16384 for type 3 to 6 frames.
                        LOCKUNLOCK[ (I) ] = (ushort) ( 16384 ) ; 
                        __context__.SourceCodeLine = 397;
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 403;
                        LOCKUNLOCK[ (I) ] = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 405;
                        } 
                    
                    __context__.SourceCodeLine = 410;
                    if ( Functions.TestForTrue  ( ( HEAT_F[ I ] .Value) ) ) 
                        { 
                        __context__.SourceCodeLine = 412;
                        // Caches the heat flag as 4096. Lock and heat writes always send it
                        // together with the lock flag.
                        HEATCOOL[ (I) ] = (ushort) ( 4096 ) ; 
                        __context__.SourceCodeLine = 414;
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 420;
                        HEATCOOL[ (I) ] = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 422;
                        } 
                    
                    } 
                
                __context__.SourceCodeLine = 313;
                } 
            
            __context__.SourceCodeLine = 429;
            // Prints TIMEBUFF times 10 with an ms label. It runs before the update below, so it
            // shows the value whose wait just expired.
            Print( "TimeBuff= {0:d}ms\r\n", (short)((TIMEBUFF * 10))) ; 
            __context__.SourceCodeLine = 431;
            // Empties the reply accumulator, so the next cycle's records start at position 1.
            BUFF__DOLLAR__  .UpdateValue ( ""  ) ; 
            __context__.SourceCodeLine = 432;
            // Scales the next wait with the size of the installation. LASTADDR 90 gives 30,
            // printed as 300ms next time; LASTADDR 45 gives 15.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( LASTADDR >= 30 )) ) ) 
                { 
                __context__.SourceCodeLine = 434;
                TIMEBUFF = (ushort) ( (LASTADDR / 3)  ) ; 
                } 
            
            else 
                { 
                __context__.SourceCodeLine = 438;
                // Below 30 present indices the wait drops to a single tick.
                TIMEBUFF = (ushort) ( 1 ) ; 
                } 
            
            __context__.SourceCodeLine = 441;
            __context__.SourceCodeLine = 444;
            // Clears RX$ so the next poll reply is matched from byte 1.
            Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
            
        }
        catch (Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        
}

/// <summary>
/// Turns a THERM_ON press for one index into a setpoint write with the on flag set, provided a poll
/// has already shown that index.
/// </summary>
object THERM_ON_OnPush_1 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 454;
        // IARRAY is shared with the short-wait callback, which uses it to decode this command's
        // echo; a later press on any input overwrites it.
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 455;
        // Presses for indices that no poll reply has marked are ignored.
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 457;
            // The flag must be set before COMMANDTYPE, because the frame value is built from ONOFF
            // and ISETPOINT.
            ONOFF[ (IARRAY) ] = (ushort) ( 8192 ) ; 
            __context__.SourceCodeLine = 458;
            COMMANDTYPE (  __context__ , (ushort)( 1 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 459;
            // NUMCOM is set after the send returns; the echo decode that reads it runs later, in
            // the short wait.
            NUMCOM = (ushort) ( 1 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the cached setpoint for the pressed index with the on flag cleared.
/// </summary>
object THERM_OFF_OnPush_2 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 465;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 466;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 468;
            // Clearing ONOFF first makes the type 2 frame carry the bare setpoint, and later
            // setpoint writes keep the thermostat off.
            ONOFF[ (IARRAY) ] = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 469;
            COMMANDTYPE (  __context__ , (ushort)( 2 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 470;
            NUMCOM = (ushort) ( 2 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the lock word with the lock bit set, carrying the cached heat flag along.
/// </summary>
object THERM_LOCK_OnPush_3 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 476;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 477;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 479;
            // Setting the flag before the send puts bit 14 into the type 3 frame, and keeps it
            // there for later heat and cool writes.
            LOCKUNLOCK[ (IARRAY) ] = (ushort) ( 16384 ) ; 
            __context__.SourceCodeLine = 480;
            COMMANDTYPE (  __context__ , (ushort)( 3 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 481;
            NUMCOM = (ushort) ( 3 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the lock word with the lock bit cleared, keeping the cached heat flag.
/// </summary>
object THERM_UNLOCK_OnPush_4 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 487;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 488;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 490;
            // Cleared before the send so the type 4 frame omits bit 14.
            LOCKUNLOCK[ (IARRAY) ] = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 491;
            COMMANDTYPE (  __context__ , (ushort)( 4 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 492;
            NUMCOM = (ushort) ( 4 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the lock word with the heat bit set, keeping the cached lock flag.
/// </summary>
object HEAT_OnPush_5 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 498;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 499;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 501;
            // Setting bit 12 before the send makes the type 5 frame report heat.
            HEATCOOL[ (IARRAY) ] = (ushort) ( 4096 ) ; 
            __context__.SourceCodeLine = 502;
            COMMANDTYPE (  __context__ , (ushort)( 5 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 503;
            NUMCOM = (ushort) ( 5 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the lock word with the heat bit cleared, keeping the cached lock flag.
/// </summary>
object COOL_OnPush_6 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 509;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 510;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 512;
            // Cleared before the send so the type 6 frame omits bit 12.
            HEATCOOL[ (IARRAY) ] = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 513;
            COMMANDTYPE (  __context__ , (ushort)( 6 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 514;
            NUMCOM = (ushort) ( 6 ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Debounces analog setpoint changes. Each change for a polled index restarts a 100-tick wait and
/// mirrors the value to SETPOINT_F at once. The write is sent only when the wait expires, through
/// TIMEOUTSP.
/// </summary>
object SETPOINT_OnChange_7 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 521;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArgs__ ) ) ; 
        __context__.SourceCodeLine = 522;
        if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ]) ) ) 
            { 
            __context__.SourceCodeLine = 520;
            // Holds POLL off while a setpoint write is pending, so poll frames do not interleave
            // with it.
            COMMAND = (ushort) ( 1 ) ; 
            // Keeps its own copy of the index, because IARRAY may be overwritten by other handlers
            // during the wait. Only the index changed last is sent: changes to 3 and then 5 within
            // the window produce one write, for 5.
            IARRAYSP = (ushort) ( IARRAY ) ; 
            __context__.SourceCodeLine = 524;
            CreateWait ( "TIMEOUTSP" , 100 , TIMEOUTSP_Callback ) ; 
            __context__.SourceCodeLine = 531;
            // Each change restarts the 100-tick wait, so a ramp produces one write after it stops.
            RetimeWait ( 100, "TIMEOUTSP"  ) ; 
            __context__.SourceCodeLine = 532;
            // Mirrors the requested value to feedback right away; the poll parse or the echo
            // decode later replaces it with the device's value.
            SETPOINT_F [ IARRAY] .Value = (ushort) ( SETPOINT[ IARRAY ] .UshortValue ) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Sends the debounced setpoint write and then allows polling again.
/// </summary>
public void TIMEOUTSP_CallbackFn( object stateInfo )
{
    
        try
        {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            __LocalWait__.RemoveFromList();
            
            // Restores IARRAY so the echo decode in the short wait updates the right index.
            IARRAY = (ushort) ( IARRAYSP ) ; 
            __context__.SourceCodeLine = 526;
            // Reads the input's current value, not the value at the first change.
            ISETPOINT[ (IARRAY) ] = (ushort) ( SETPOINT[ IARRAY ] .UshortValue ) ; 
            __context__.SourceCodeLine = 527;
            COMMANDTYPE (  __context__ , (ushort)( 7 ), (ushort)( IARRAY )) ; 
            __context__.SourceCodeLine = 528;
            // NUMCOM 7 makes the echo decode refresh the setpoint and on/off feedback.
            NUMCOM = (ushort) ( 7 ) ; 
            __context__.SourceCodeLine = 529;
            // Polling is allowed again only after the write has been sent.
            COMMAND = (ushort) ( 0 ) ; 
            
        }
        catch (Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        
}

/// <summary>
/// A POLL push sends the read frame series, unless a setpoint write is pending.
/// </summary>
object POLL_OnPush_8 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
    
    try
    {
        __context__.SourceCodeLine = 538;
        // While COMMAND is 1 the push is dropped, not queued.
        if ( Functions.TestForTrue  ( ( Functions.Not( COMMAND )) ) ) 
            { 
            __context__.SourceCodeLine = 540;
            // ID 0 is passed because the poll frames need no per-thermostat address.
            COMMANDTYPE (  __context__ , (ushort)( 8 ), (ushort)( 0 )) ; 
            } 
        
    }
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArgs__ ); }
    return this;
    
}

/// <summary>
/// Creates the joins, arrays and wait callbacks, and attaches the event handlers. Every
/// per-thermostat join array uses indices 1 to 255, and join numbers run from each array's base
/// constant upward.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    // The cached arrays have 256 entries, so indices 1 to 255 can be used directly; index 0 is
    // never an input index.
    ONOFF  = new ushort[ 256 ];
    LOCKUNLOCK  = new ushort[ 256 ];
    HEATCOOL  = new ushort[ 256 ];
    ISETPOINT  = new ushort[ 256 ];
    CHKP  = new ushort[ 256 ];
    // 2048 bytes holds eight 240-byte poll payloads.
    BUFF__DOLLAR__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 2048, this );
    
    POLL = new Crestron.Logos.SplusObjects.DigitalInput( POLL__DigitalInput__, this );
    m_DigitalInputList.Add( POLL__DigitalInput__, POLL );
    
    // InOutArray is addressed from 1, so element i+1 is given join number base + i.
    THERM_ON = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_ON[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( THERM_ON__DigitalInput__ + i, THERM_ON__DigitalInput__, this );
        m_DigitalInputList.Add( THERM_ON__DigitalInput__ + i, THERM_ON[i+1] );
    }
    
    THERM_OFF = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_OFF[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( THERM_OFF__DigitalInput__ + i, THERM_OFF__DigitalInput__, this );
        m_DigitalInputList.Add( THERM_OFF__DigitalInput__ + i, THERM_OFF[i+1] );
    }
    
    THERM_LOCK = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_LOCK[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( THERM_LOCK__DigitalInput__ + i, THERM_LOCK__DigitalInput__, this );
        m_DigitalInputList.Add( THERM_LOCK__DigitalInput__ + i, THERM_LOCK[i+1] );
    }
    
    THERM_UNLOCK = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_UNLOCK[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( THERM_UNLOCK__DigitalInput__ + i, THERM_UNLOCK__DigitalInput__, this );
        m_DigitalInputList.Add( THERM_UNLOCK__DigitalInput__ + i, THERM_UNLOCK[i+1] );
    }
    
    HEAT = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        HEAT[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( HEAT__DigitalInput__ + i, HEAT__DigitalInput__, this );
        m_DigitalInputList.Add( HEAT__DigitalInput__ + i, HEAT[i+1] );
    }
    
    COOL = new InOutArray<DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        COOL[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( COOL__DigitalInput__ + i, COOL__DigitalInput__, this );
        m_DigitalInputList.Add( COOL__DigitalInput__ + i, COOL[i+1] );
    }
    
    BUSY = new Crestron.Logos.SplusObjects.DigitalOutput( BUSY__DigitalOutput__, this );
    m_DigitalOutputList.Add( BUSY__DigitalOutput__, BUSY );
    
    THERM_ON_F = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_ON_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( THERM_ON_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( THERM_ON_F__DigitalOutput__ + i, THERM_ON_F[i+1] );
    }
    
    THERM_LOCK_F = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        THERM_LOCK_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( THERM_LOCK_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( THERM_LOCK_F__DigitalOutput__ + i, THERM_LOCK_F[i+1] );
    }
    
    HEAT_F = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        HEAT_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( HEAT_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( HEAT_F__DigitalOutput__ + i, HEAT_F[i+1] );
    }
    
    COOL_F = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        COOL_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( COOL_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( COOL_F__DigitalOutput__ + i, COOL_F[i+1] );
    }
    
    OFFSETSIGN = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        OFFSETSIGN[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( OFFSETSIGN__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( OFFSETSIGN__DigitalOutput__ + i, OFFSETSIGN[i+1] );
    }
    
    TEMPSIGN = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        TEMPSIGN[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( TEMPSIGN__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( TEMPSIGN__DigitalOutput__ + i, TEMPSIGN[i+1] );
    }
    
    WINDOW_F = new InOutArray<DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        WINDOW_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( WINDOW_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( WINDOW_F__DigitalOutput__ + i, WINDOW_F[i+1] );
    }
    
    SETPOINT = new InOutArray<AnalogInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        SETPOINT[i+1] = new Crestron.Logos.SplusObjects.AnalogInput( SETPOINT__AnalogSerialInput__ + i, SETPOINT__AnalogSerialInput__, this );
        m_AnalogInputList.Add( SETPOINT__AnalogSerialInput__ + i, SETPOINT[i+1] );
    }
    
    SETPOINT_F = new InOutArray<AnalogOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        SETPOINT_F[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( SETPOINT_F__AnalogSerialOutput__ + i, this );
        m_AnalogOutputList.Add( SETPOINT_F__AnalogSerialOutput__ + i, SETPOINT_F[i+1] );
    }
    
    TEMP_F = new InOutArray<AnalogOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        TEMP_F[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( TEMP_F__AnalogSerialOutput__ + i, this );
        m_AnalogOutputList.Add( TEMP_F__AnalogSerialOutput__ + i, TEMP_F[i+1] );
    }
    
    OFFSET_F = new InOutArray<AnalogOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        OFFSET_F[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( OFFSET_F__AnalogSerialOutput__ + i, this );
        m_AnalogOutputList.Add( OFFSET_F__AnalogSerialOutput__ + i, OFFSET_F[i+1] );
    }
    
    FAN_F = new InOutArray<AnalogOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        FAN_F[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( FAN_F__AnalogSerialOutput__ + i, this );
        m_AnalogOutputList.Add( FAN_F__AnalogSerialOutput__ + i, FAN_F[i+1] );
    }
    
    // RX$ holds up to 255 bytes. Both decoders read fixed byte positions in it, and both callbacks
    // clear it after decoding.
    RX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringInput( RX__DOLLAR____AnalogSerialInput__, 255, this );
    m_StringInputList.Add( RX__DOLLAR____AnalogSerialInput__, RX__DOLLAR__ );
    
    TX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( TX__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( TX__DOLLAR____AnalogSerialOutput__, TX__DOLLAR__ );
    
    // Binds the named waits created by the handlers to their callback methods.
    CANCELBUFFERSHORT_Callback = new WaitFunction( CANCELBUFFERSHORT_CallbackFn );
    CANCELBUFFERLONG_Callback = new WaitFunction( CANCELBUFFERLONG_CallbackFn );
    TIMEOUTSP_Callback = new WaitFunction( TIMEOUTSP_CallbackFn );
    
    RX__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( RX__DOLLAR___OnChange_0, false ) );
    
    // Every element of an array shares one handler, which finds its element with
    // GetLastModifiedArrayIndex.
    for( uint i = 0; i < 255; i++ )
        THERM_ON[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( THERM_ON_OnPush_1, false ) );
        
    for( uint i = 0; i < 255; i++ )
        THERM_OFF[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( THERM_OFF_OnPush_2, false ) );
        
    for( uint i = 0; i < 255; i++ )
        THERM_LOCK[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( THERM_LOCK_OnPush_3, false ) );
        
    for( uint i = 0; i < 255; i++ )
        THERM_UNLOCK[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( THERM_UNLOCK_OnPush_4, false ) );
        
    for( uint i = 0; i < 255; i++ )
        HEAT[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( HEAT_OnPush_5, false ) );
        
    for( uint i = 0; i < 255; i++ )
        COOL[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( COOL_OnPush_6, false ) );
        
    // Any change on any SETPOINT element restarts the same debounce wait.
    for( uint i = 0; i < 255; i++ )
        SETPOINT[i+1].OnAnalogChange.Add( new InputChangeHandlerWrapper( SETPOINT_OnChange_7, false ) );
        
    POLL.OnDigitalPush.Add( new InputChangeHandlerWrapper( POLL_OnPush_8, false ) );
    
    // Registers the NVRAM structure's attributes, then exposes it through NVRAM.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

public override void LogosSimplSharpInitialize()
{
    
    
}

/// <summary>
/// Passes the instance name, reference id and string encoding to the base class.
/// </summary>
public UserModuleClass_SYVIDEX ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}

    
/// <summary>
/// Digital input join bases. Each 255-wide array takes base to base+254, so the next base is 255
/// higher: THERM_ON takes 1 to 255 and THERM_OFF takes 256 to 510.
/// </summary>
private const uint POLL__DigitalInput__ = 0;
private const uint THERM_ON__DigitalInput__ = 1;
private const uint THERM_OFF__DigitalInput__ = 256;
private const uint THERM_LOCK__DigitalInput__ = 511;
private const uint THERM_UNLOCK__DigitalInput__ = 766;
private const uint HEAT__DigitalInput__ = 1021;
private const uint COOL__DigitalInput__ = 1276;
/// <summary>
/// Serial and analog inputs are numbered separately: RX$ is 0, and SETPOINT takes 1 to 255.
/// </summary>
private const uint RX__DOLLAR____AnalogSerialInput__ = 0;
private const uint SETPOINT__AnalogSerialInput__ = 1;
/// <summary>
/// Digital output bases follow the same 255-wide spacing, with BUSY at 0.
/// </summary>
private const uint BUSY__DigitalOutput__ = 0;
private const uint THERM_ON_F__DigitalOutput__ = 1;
private const uint THERM_LOCK_F__DigitalOutput__ = 256;
private const uint HEAT_F__DigitalOutput__ = 511;
private const uint COOL_F__DigitalOutput__ = 766;
private const uint OFFSETSIGN__DigitalOutput__ = 1021;
private const uint TEMPSIGN__DigitalOutput__ = 1276;
private const uint WINDOW_F__DigitalOutput__ = 1531;
/// <summary>
/// Serial and analog outputs: TX$ is 0, followed by four 255-wide feedback arrays.
/// </summary>
private const uint TX__DOLLAR____AnalogSerialOutput__ = 0;
private const uint SETPOINT_F__AnalogSerialOutput__ = 1;
private const uint TEMP_F__AnalogSerialOutput__ = 256;
private const uint OFFSET_F__AnalogSerialOutput__ = 511;
private const uint FAN_F__AnalogSerialOutput__ = 766;
private static CCriticalSection g_criticalSection = new CCriticalSection();
private DigitalInput POLL;
private InOutArray<DigitalInput> THERM_ON;
private InOutArray<DigitalInput> THERM_OFF;
private InOutArray<DigitalInput> THERM_LOCK;
private InOutArray<DigitalInput> THERM_UNLOCK;
private InOutArray<DigitalInput> HEAT;
private InOutArray<DigitalInput> COOL;
private StringInput RX__DOLLAR__;
private InOutArray<AnalogInput> SETPOINT;
private DigitalOutput BUSY;
private InOutArray<DigitalOutput> THERM_ON_F;
private InOutArray<DigitalOutput> THERM_LOCK_F;
private InOutArray<DigitalOutput> HEAT_F;
private InOutArray<DigitalOutput> COOL_F;
private InOutArray<DigitalOutput> OFFSETSIGN;
private InOutArray<DigitalOutput> TEMPSIGN;
private InOutArray<DigitalOutput> WINDOW_F;
private StringOutput TX__DOLLAR__;
private InOutArray<AnalogOutput> SETPOINT_F;
private InOutArray<AnalogOutput> TEMP_F;
private InOutArray<AnalogOutput> OFFSET_F;
private InOutArray<AnalogOutput> FAN_F;

/// <summary>
/// Poll replies received since the last parse; only counts 1 to 8 are buffered.
/// </summary>
private ushort X = 0;
/// <summary>
/// Highest present index from the latest parse that found at least one record; 0 until then. It
/// limits the poll frames and scales TIMEBUFF.
/// </summary>
private ushort LASTADDR = 0;
/// <summary>
/// Register address base, 1024 after FunctionMain.
/// </summary>
private ushort OFFSET = 0;
/// <summary>
/// Type of the last command sent; the short-wait echo decode uses it.
/// </summary>
private ushort NUMCOM = 0;
/// <summary>
/// Index of the last command, shared by all handlers and read by the echo decode.
/// </summary>
private ushort IARRAY = 0;
/// <summary>
/// Index held for the pending setpoint write, so other handlers cannot change it during the
/// debounce.
/// </summary>
private ushort IARRAYSP = 0;
/// <summary>
/// Length of the long parse wait: 80 at start, then LASTADDR/3 or 1 after each parse.
/// </summary>
private ushort TIMEBUFF = 0;
/// <summary>
/// 1 while a setpoint write is pending, which blocks POLL.
/// </summary>
private ushort COMMAND = 0;
/// <summary>
/// Accumulates poll payloads in reply order for CANCELBUFFERLONG.
/// </summary>
private CrestronString BUFF__DOLLAR__;
/// <summary>
/// Per index, 8192 when on and 0 when off; added to the setpoint in write frames.
/// </summary>
private ushort[] ONOFF;
/// <summary>
/// Per index, 16384 when locked and 0 otherwise.
/// </summary>
private ushort[] LOCKUNLOCK;
/// <summary>
/// Per index, 4096 for heat and 0 for cool.
/// </summary>
private ushort[] HEATCOOL;
/// <summary>
/// Per index, the last decoded or requested setpoint, used as the base of setpoint writes.
/// </summary>
private ushort[] ISETPOINT;
/// <summary>
/// Per index, 1 once a poll reply has shown a record there; command handlers act only on marked
/// indices.
/// </summary>
private ushort[] CHKP;
private WaitFunction CANCELBUFFERSHORT_Callback;
private WaitFunction CANCELBUFFERLONG_Callback;
private WaitFunction TIMEOUTSP_Callback;
private SplusNVRAM _SplusNVRAM = null;

    }
}
