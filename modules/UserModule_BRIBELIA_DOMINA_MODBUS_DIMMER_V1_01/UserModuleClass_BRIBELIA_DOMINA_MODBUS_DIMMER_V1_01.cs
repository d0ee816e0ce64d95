/*
 * Drives up to 255 dimmer channels over a serial link. It builds fixed-layout binary frames and
 * turns the replies into on/off and level feedback. DIM_ON and DIM_OFF pushes and LEVELIN changes
 * go through COMMANDTYPE, which writes one frame to TX$, and POLL sends one to three read
 * requests. RX$ replies whose eighth byte is 6 are decoded one wait tick later for the single
 * channel in IARRAY. Replies whose eighth byte is 3 are joined in BUFF$ until TIMEBUFF passes
 * quietly, then every reported channel is decoded, marked in CHKP and has its level saved to
 * NVRAM. Controls do nothing until a poll has marked their channel.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;

namespace UserModule_BRIBELIA_DOMINA_MODBUS_DIMMER_V1_01
{
    public class UserModuleClass_BRIBELIA_DOMINA_MODBUS_DIMMER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        Crestron.Logos.SplusObjects.DigitalInput POLL;
        /// <summary>
        /// One-based arrays of 255 push inputs, one per channel. The index of the pushed element
        /// becomes the channel number that COMMANDTYPE adds OFFSET to.
        /// </summary>
        InOutArray<Crestron.Logos.SplusObjects.DigitalInput> DIM_ON;
        InOutArray<Crestron.Logos.SplusObjects.DigitalInput> DIM_OFF;
        Crestron.Logos.SplusObjects.DigitalOutput BUSY;
        /// <summary>
        /// Per-channel on/off feedback, indexed 1 to 255. It is written from reply bit 0 of the
        /// value byte by both reply callbacks, and the short callback also reads it back to choose
        /// which level to show.
        /// </summary>
        InOutArray<Crestron.Logos.SplusObjects.DigitalOutput> DIM_ON_F;
        /// <summary>
        /// Raw reply bytes, up to 255 per change. Every change runs RX__DOLLAR___OnChange_0, and
        /// both reply callbacks clear it after decoding.
        /// </summary>
        Crestron.Logos.SplusObjects.StringInput RX__DOLLAR__;
        /// <summary>
        /// Every frame built by COMMANDTYPE is written here in full through MakeString.
        /// </summary>
        Crestron.Logos.SplusObjects.StringOutput TX__DOLLAR__;
        /// <summary>
        /// Requested level per channel. Values 1 to 31 are encoded as 2n+1, values above 31 as 63,
        /// and 0 stays 0 before sending.
        /// </summary>
        InOutArray<Crestron.Logos.SplusObjects.AnalogInput> LEVELIN;
        /// <summary>
        /// Level feedback per channel. It is half of the reply value byte (value &gt;&gt; 1), so a
        /// received byte of 21 shows as 10.
        /// </summary>
        InOutArray<Crestron.Logos.SplusObjects.AnalogOutput> LEVELOUT;
        
        /// <summary>
        /// Holds the data part of up to three poll replies: 200 + 200 + 78 = 478 bytes, within its
        /// 512 capacity. It is read as byte pairs, so pair n (bytes 2n-1 and 2n) describes channel
        /// n.
        /// </summary>
        CrestronString BUFF__DOLLAR__;
        /// <summary>
        /// Presence flags indexed by channel 1 to 255 (slot 0 unused). Only
        /// CANCELBUFFERLONG_CallbackFn sets a flag to 1, and every control handler returns without
        /// sending while its channel's flag is 0.
        /// </summary>
        ushort[] CHKP;
        /// <summary>
        /// Added to the channel number to form the 16-bit address placed in each command frame;
        /// FunctionMain sets it to 256.
        /// </summary>
        ushort OFFSET = 0;
        /// <summary>
        /// Channel most recently named by a DIM_ON, DIM_OFF or LEVELIN event. The write-reply
        /// callback and WAITCLOCKON_CallbackFn both act on whatever value it holds when they run,
        /// not on the value it had when the wait was created.
        /// </summary>
        ushort IARRAY = 0;
        /// <summary>
        /// Copy of IARRAY taken when the level-store wait is (re)started, so the channel saved to
        /// NVRAM is the one last changed before the wait expired.
        /// </summary>
        ushort IARRAYLEVEL = 0;
        /// <summary>
        /// Throttle flag: 1 from when a level frame is sent until WAITCLOCKOFF fires 25 ticks
        /// later. While it is 1, LEVELIN changes update ILEVEL without scheduling another send.
        /// </summary>
        ushort CLOCK = 0;
        /// <summary>
        /// Quiet time, in wait ticks, that ends collection of poll replies. The Print in
        /// CANCELBUFFERLONG_CallbackFn treats one tick as 10 ms. It starts at 30 and is then
        /// derived from LASTADDR after each poll.
        /// </summary>
        ushort TIMEBUFF = 0;
        /// <summary>
        /// Highest channel found in the last poll, 0 before any poll. COMMANDTYPE uses it to decide
        /// how many read requests a poll needs, and CANCELBUFFERLONG_CallbackFn uses it to size
        /// TIMEBUFF.
        /// </summary>
        ushort LASTADDR = 0;
        /// <summary>
        /// Count of poll replies received in the current collection window. It chooses how many
        /// bytes each reply adds to BUFF$ and is reset to 0 when the window closes.
        /// </summary>
        ushort X = 0;
        /// <summary>
        /// Set to 1 by a LEVELIN change in range 1 to 31 and consumed by the next write reply. That
        /// reply then shows its own value byte as the level instead of the stored level.
        /// </summary>
        ushort LEVELFLAG = 0;
        /// <summary>
        /// Encoded level last requested per channel (0, 2n+1 or 63). It is sent by
        /// WAITCLOCKON_CallbackFn and halved into LEVELSTORED by WAITLEVELSTORED_CallbackFn.
        /// </summary>
        ushort[] ILEVEL;
        /// <summary>
        /// Nonvolatile structure assigned to NVRAM in LogosSplusInitialize, so LEVELSTORED keeps
        /// each channel's last on-level across restarts.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            /// <summary>
            /// Last nonzero level per channel, in feedback units (0 to 31). It is written by a poll
            /// that finds the channel on, or 50 ticks after a level change. It is shown when a
            /// write reply reports the channel on without a pending level change.
            /// </summary>
            [SplusStructAttribute(0, false, true)]
            public ushort [] LEVELSTORED;  
            
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ){}
            
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so Reset, Set and Wait return 1 or 0 instead of bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }            
            public int Set() { return base.Set() ? 1 : 0; }            
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }			
        }
        /// <summary>
        /// Wraps CMutex so WaitForMutex returns 1 or 0 instead of bool.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
         /// <summary>
         /// Returns 1 when obj is null and 0 otherwise.
         /// </summary>
         public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }

        /// <summary>
        /// Builds and sends one frame for TYPE 3 (level), 1 (on), 2 (off) or 12 (poll); other TYPE
        /// values send nothing. Every frame begins with the same eight bytes, and the eighth byte
        /// (6 for writes, 3 for reads) is what the receive handler uses to route the reply. BUSY is
        /// high for the whole call, including the delays between poll requests. It always returns
        /// 0.
        /// </summary>
        ushort COMMANDTYPE (  SplusExecutionContext __context__, ushort TYPE , ushort ID , ushort LEVEL )
            { 
            CrestronString STR;
            CrestronString STR1;
            STR  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 255, this );
            STR1  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 255, this );
            
            
            __context__.SourceCodeLine = 108;
            // Turns the 1-based channel into the frame address: channel 5 with OFFSET 256 gives
            // 261, sent as high byte 1 and low byte 5.
            ID = (ushort) ( ID + OFFSET ) ; 
            __context__.SourceCodeLine = 109;
            // BUSY stays 1 until the end of the method, so it also covers the Delay calls in the
            // poll case.
            BUSY  .Value = (ushort) ( 1 ) ; 
            __context__.SourceCodeLine = 110;
            int __SPLS_TMPVAR__SWTCH_1__ = ((int)TYPE);
            
                { 
                if  ( Functions.TestForTrue  (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 3) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 115;
                    // Level frame: prefix, two address bytes, a zero byte and the encoded level as
                    // the twelfth byte. Because ILEVEL is at most 63, the level always fits in one
                    // Chr byte.
                    STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\u0000" + Functions.Chr (  (int) ( LEVEL ) )  ) ; 
                    __context__.SourceCodeLine = 116;
                    MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                    
                    } 
                
                else if  ( Functions.TestForTrue  (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 1) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 121;
                    // On frame: same layout as the level frame with the value bytes fixed at 0 and
                    // 1, so the twelfth byte has bit 0 set.
                    STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\u0000\u0001"  ) ; 
                    __context__.SourceCodeLine = 122;
                    MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                    
                    } 
                
                else if  ( Functions.TestForTrue  (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 2) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 127;
                    // Off frame: value bytes 0 and 0. The twelfth byte's bit 0 is clear, which the
                    // write-reply callback turns into DIM_ON_F = 0.
                    STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\u0000\u0000"  ) ; 
                    __context__.SourceCodeLine = 128;
                    MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                    
                    } 
                
                else if  ( Functions.TestForTrue  (  ( __SPLS_TMPVAR__SWTCH_1__ == ( 12) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 133;
                    // First read request, always sent by a poll. Its reply lands in BUFF$ via the
                    // eighth-byte 3 branch of the receive handler.
                    STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0001\u0001\u0000\u0064"  ) ; 
                    __context__.SourceCodeLine = 134;
                    MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                    __context__.SourceCodeLine = 136;
                    // A second request is sent when no poll has found a channel yet (LASTADDR 0)
                    // or the last poll found one at 100 or above. A system whose highest channel
                    // is below 100 therefore polls with a single frame.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue  ( ( Functions.BoolToInt( LASTADDR == 0 ) )  ) || Functions.TestForTrue ( ( Functions.BoolToInt( LASTADDR >= 100 ) )) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 138;
                        // Delays 10 ticks between requests so replies arrive in order and each is
                        // counted separately by X.
                        Functions.Delay (  (int) ( 10 ) ) ; 
                        __context__.SourceCodeLine = 139;
                        STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0001\u0065\u0000\u0064"  ) ; 
                        __context__.SourceCodeLine = 140;
                        MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                        } 
                    
                    __context__.SourceCodeLine = 142;
                    // A third request goes out for LASTADDR 0 or 200 and above. With LASTADDR 150,
                    // for example, two requests are sent; with 210, all three.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue  ( ( Functions.BoolToInt( LASTADDR == 0 ) )  ) || Functions.TestForTrue ( ( Functions.BoolToInt( LASTADDR >= 200 ) )) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 144;
                        Functions.Delay (  (int) ( 10 ) ) ; 
                        __context__.SourceCodeLine = 145;
                        STR  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0001\u00C9\u0000\u0027"  ) ; 
                        __context__.SourceCodeLine = 146;
                        MakeString ( TX__DOLLAR__ , "{0}", STR ) ; 
                        } 
                    
                    } 
                
                } 
            
            
            __context__.SourceCodeLine = 151;
            TYPE = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 152;
            // Lowers BUSY only after every frame of this call has been written to TX$.
            BUSY  .Value = (ushort) ( 0 ) ; 
            
            return (ushort)( 0) ; 
            
            }
            
        /// <summary>
        /// Runs once at start-up. When initialization completes, it resets the shared state to its
        /// starting values and clears the presence and level tables for channels 1 to 255.
        /// LEVELSTORED is left alone, so NVRAM levels survive.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            ushort 
                I = 0;
            
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                
                __context__.SourceCodeLine = 161;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt( WaitForInitializationComplete() == 0 ) )  ) ) 
                    { 
                    __context__.SourceCodeLine = 163;
                    // Channel n maps to frame address n + 256.
                    OFFSET = (ushort) ( 256 ) ; 
                    __context__.SourceCodeLine = 164;
                    IARRAY = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 165;
                    // First collection window is 30 ticks (300 ms by the Print's scale), used
                    // until the first poll has set LASTADDR.
                    TIMEBUFF = (ushort) ( 30 ) ; 
                    __context__.SourceCodeLine = 166;
                    // LASTADDR 0 makes the first poll send all three read requests.
                    LASTADDR = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 167;
                    LEVELFLAG = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 168;
                    X = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 169;
                    BUFF__DOLLAR__ .UpdateValue ( ""  ) ; 
                    __context__.SourceCodeLine = 171;
                    
                        {
                        int __FN_FORSTART_VAL__1 = (int) ( 1 ) ;
                        I  = (ushort) ( __FN_FORSTART_VAL__1) ; 
                        int __FN_FOREND_VAL__1 = (int)255; 
                        int __FN_FORSTEP_VAL__1 = (int)1; 
                        for (; ((__FN_FORSTEP_VAL__1 > 0) && (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1)) || 
                                ((__FN_FORSTEP_VAL__1 < 0) && (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1))  ; I  += (ushort)(__FN_FORSTEP_VAL__1))
                            {
                            __context__.SourceCodeLine = 173;
                            // Clearing CHKP blocks all controls until a poll finds the channel
                            // again.
                            CHKP [ (int)(I) ]  = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 174;
                            ILEVEL [ (int)(I) ]  = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 171;
                            } 
                        
                        }
                    
                    } 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            }
            
        /// <summary>
        /// Routes each RX$ change. A frame containing four zero bytes in a row with eighth byte 6
        /// restarts a one-tick wait that decodes a write reply. One with eighth byte 3 is appended
        /// to BUFF$ and restarts the TIMEBUFF wait. Anything else is ignored and left in RX$.
        /// </summary>
        object RX__DOLLAR___OnChange_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                
                __context__.SourceCodeLine = 183;
                // Find returns a 1-based position, so > 0 means the zero run was found anywhere in
                // the input.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Functions.TestForTrue ( ( Functions.BoolToInt( Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ ) > 0 ) )) && Functions.TestForTrue( Functions.BoolToInt( Byte( RX__DOLLAR__ , (int)( 8 ) ) == 6 ) ) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 185;
                    // CreateWait followed by RetimeWait restarts the one-tick timer on every
                    // matching change, so decoding runs once, one tick after the last such change.
                    CreateWait ( "CANCELBUFFERSHORT" , 1 , CANCELBUFFERSHORT_Callback ) ;
                    __context__.SourceCodeLine = 208;
                    RetimeWait ( (int)( 1 ) , "CANCELBUFFERSHORT" ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 211;
                    // Same zero-run test, now for the eighth byte 3 that poll replies carry.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Functions.TestForTrue ( ( Functions.BoolToInt( Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ ) > 0 ) )) && Functions.TestForTrue( Functions.BoolToInt( Byte( RX__DOLLAR__ , (int)( 8 ) ) == 3 ) ) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 213;
                        // Counts poll replies in this window; a fourth or later reply in the same
                        // window adds nothing to BUFF$.
                        X = (ushort) ( (X + 1) ) ; 
                        __context__.SourceCodeLine = 214;
                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Functions.TestForTrue ( ( Functions.BoolToInt( X >= 1 ) )) && Functions.TestForTrue( Functions.BoolToInt( X <= 2 ) ) ))  ) ) 
                            { 
                            __context__.SourceCodeLine = 216;
                            // For the first two replies, copies up to 200 bytes from position 10
                            // onward, skipping the first nine bytes of the reply.
                            BUFF__DOLLAR__ .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid ( RX__DOLLAR__ , (int)( 10 ) , (int)( 200 ) )  ) ; 
                            } 
                        
                        else 
                            {
                            __context__.SourceCodeLine = 218;
                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt( X == 3 ) )  ) ) 
                                { 
                                __context__.SourceCodeLine = 220;
                                // The third reply contributes at most 78 bytes, keeping BUFF$ at
                                // or below 478 bytes.
                                BUFF__DOLLAR__ .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid ( RX__DOLLAR__ , (int)( 10 ) , (int)( 78 ) )  ) ; 
                                } 
                            
                            }
                        
                        __context__.SourceCodeLine = 223;
                        // The collection window restarts on each poll reply.
                        // CANCELBUFFERLONG_CallbackFn runs only after TIMEBUFF ticks pass with no
                        // further reply.
                        CreateWait ( "CANCELBUFFERLONG" , (int)( TIMEBUFF ) , CANCELBUFFERLONG_Callback ) ;
                        __context__.SourceCodeLine = 281;
                        RetimeWait ( (int)( TIMEBUFF ) , "CANCELBUFFERLONG" ) ; 
                        } 
                    
                    } 
                
                
                }
                catch(Exception e) { ObjectCatchHandler(e); }
                finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    /// <summary>
    /// Decodes a write reply for the channel in IARRAY. Bit 0 of the twelfth byte becomes DIM_ON_F.
    /// LEVELOUT then shows the reply's value when a level change is pending (LEVELFLAG), otherwise
    /// the stored NVRAM level if on, or 0 if off. It clears RX$ at the end.
    /// </summary>
    public void CANCELBUFFERSHORT_CallbackFn( object stateInfo )
    {
    
        try
        {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            __LocalWait__.RemoveFromList();
            
            __context__.SourceCodeLine = 187;
            // In the frames COMMANDTYPE sends, the twelfth byte is the value byte. Odd values (on
            // frame 1, levels 2n+1, 63) give feedback 1, and 0 gives 0.
            DIM_ON_F [ (int)(IARRAY)] .Value = (ushort) ( Bit( RX__DOLLAR__ , (int) ( 12 ) , (ushort)( 0 ) ) ) ; 
            __context__.SourceCodeLine = 188;
            // LEVELFLAG is consumed here, so only the first write reply after a LEVELIN change
            // takes this path.
            if ( Functions.TestForTrue  ( ( LEVELFLAG)  ) ) 
                { 
                __context__.SourceCodeLine = 190;
                LEVELFLAG = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 191;
                // Halves the value byte back to feedback units: a sent level of 21 (request 10)
                // shows as 10, and 63 shows as 31.
                LEVELOUT [ (int)(IARRAY) ]  .Value = (ushort) ((Byte( RX__DOLLAR__ , (int)( 12 ) )) >> ( 1 ))  ; 
                } 
            
            else 
                {
                __context__.SourceCodeLine = 196;
                // Reads back the feedback just written above, so an on reply restores the
                // remembered level.
                if ( Functions.TestForTrue  ( ( DIM_ON_F[ (int)(IARRAY)].Value)  ) ) 
                    { 
                    __context__.SourceCodeLine = 198;
                    // LEVELSTORED is in feedback units already, so it is shown unchanged.
                    LEVELOUT [ (int)(IARRAY) ]  .Value = (ushort) ( _SplusNVRAM . LEVELSTORED[ (int)(IARRAY)] ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 202;
                    LEVELOUT [ (int)(IARRAY) ]  .Value = (ushort) ( 0 ) ; 
                    } 
                
                }
            
            __context__.SourceCodeLine = 206;
            // Empties RX$ so the next change starts from a fresh reply.
            Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
            
            
        
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        
    }
    
    /// <summary>
    /// Runs after the poll window closes. It walks BUFF$ in byte pairs: bit 7 of the first byte
    /// marks channel (I+1)/2 present, and the second byte gives on/off (bit 0) and level (&gt;&gt;
    /// 1). It then clears BUFF$ and RX$ and resizes TIMEBUFF from the highest channel seen.
    /// </summary>
    public void CANCELBUFFERLONG_CallbackFn( object stateInfo )
    {
    
        try
        {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            __LocalWait__.RemoveFromList();
            
            ushort 
                I = 0;
            
            ushort 
                ADDR = 0;
            
            
            __context__.SourceCodeLine = 228;
            
            __context__.SourceCodeLine = 232;
            // Resets the reply counter so the next poll starts a new three-reply sequence.
            X = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 233;
            ADDR  = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 235;
            
                {
                int __FN_FORSTART_VAL__1 = (int) ( 1 ) ;
                I  = (ushort) ( __FN_FORSTART_VAL__1) ; 
                // The loop bound is read once, before the loop, so it is the BUFF$ length at the
                // time the window closed.
                int __FN_FOREND_VAL__1 = (int)Functions.Length( BUFF__DOLLAR__ ); 
                int __FN_FORSTEP_VAL__1 = (int)2; 
                for (; ((__FN_FORSTEP_VAL__1 > 0) && (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1)) || 
                        ((__FN_FORSTEP_VAL__1 < 0) && (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1))  ; I  += (ushort)(__FN_FORSTEP_VAL__1))
                    {
                    __context__.SourceCodeLine = 237;
                    // Only pairs whose first byte has bit 7 set are applied; other pairs leave
                    // that channel's feedback and CHKP unchanged.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Bit( BUFF__DOLLAR__ , (int)I , (ushort)( 7 ) ) == 1 ) )  ) ) 
                        { 
                        __context__.SourceCodeLine = 239;
                        ADDR  = (ushort) ( ((I + 1) / 2)) ; 
                        __context__.SourceCodeLine = 240;
                        // Pairs are visited in rising order, so LASTADDR ends as the highest
                        // channel with bit 7 set.
                        LASTADDR = (ushort) ( ((I + 1) / 2) ) ; 
                        __context__.SourceCodeLine = 241;
                        // Enables DIM_ON, DIM_OFF and LEVELIN handling for this channel; flags are
                        // never cleared here, only by FunctionMain.
                        CHKP [ (int)(ADDR) ]  = (ushort) ( 1 ) ; 
                        __context__.SourceCodeLine = 243;
                        
                        __context__.SourceCodeLine = 248;
                        // Bit 0 of the pair's second byte gives on/off: 21 is on, 20 is off.
                        DIM_ON_F [ (int)(ADDR) ] .Value = (ushort) ( Bit( BUFF__DOLLAR__ , (int) ( (I + 1) ) , (ushort)( 0 ) ) ) ; 
                        __context__.SourceCodeLine = 250;
                        if ( Functions.TestForTrue  ( ( DIM_ON_F[ (int)(ADDR)].Value)  ) ) 
                            { 
                            __context__.SourceCodeLine = 252;
                            // The level is the second byte shifted right by one, so 21 gives 10.
                            LEVELOUT [ (int)(ADDR) ]  .Value = (ushort) ((Byte( BUFF__DOLLAR__ , (int)( (I + 1) ) )) >> ( 1 ))  ; 
                            __context__.SourceCodeLine = 253;
                            // A channel found on has its level saved to NVRAM, so later on replies
                            // restore it.
                            _SplusNVRAM . LEVELSTORED [ (int)(ADDR)]  = (ushort) ( LEVELOUT[ (int)(ADDR)].Value ) ; 
                            } 
                        
                        else 
                            {
                            __context__.SourceCodeLine = 257;
                            LEVELOUT [ (int)(ADDR) ]  .Value = (ushort) ( 0 ) ; 
                            } 
                        
                        } 
                    
                        
                    __context__.SourceCodeLine = 235;
                    } 
                
                }
                
            __context__.SourceCodeLine = 262;
            // Reports the window that just ended, before TIMEBUFF is recomputed below; a value of
            // 30 prints 300ms.
            Print ( "TimeBuff= {0:d}ms\r\n" , (short)((TIMEBUFF) * ( 10 )) ) ; 
            __context__.SourceCodeLine = 264;
            // Clears the collected data so the next poll starts from an empty buffer.
            BUFF__DOLLAR__ .UpdateValue ( ""  ) ; 
            __context__.SourceCodeLine = 266;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt( LASTADDR >= 100 ) )  ) ) 
                { 
                __context__.SourceCodeLine = 268;
                // Window size scales with the highest channel: LASTADDR 150 gives 15 ticks and 230
                // gives 23.
                TIMEBUFF = (ushort) ( LASTADDR / 10 ) ; 
                } 
            
            else 
                {
                __context__.SourceCodeLine = 272;
                // Below channel 100 only one read request is sent, so a one-tick window is used.
                TIMEBUFF = (ushort) ( 1 ) ; 
                } 
            
            __context__.SourceCodeLine = 275;
            
            __context__.SourceCodeLine = 278;
            // Clears the last poll reply left in RX$.
            Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
            
            
        
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        
    }
    
    /// <summary>
    /// Handles a requested level for one channel, only if a poll has marked it present. It encodes
    /// the value into ILEVEL and, when the clock is idle, schedules a send one tick later. It also
    /// restarts a 50-tick wait that saves the level to NVRAM once changes stop.
    /// </summary>
    object LEVELIN_OnChange_1 ( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            
            __context__.SourceCodeLine = 289;
            // Index of the LEVELIN element that changed, 1 to 255. It is also written to the
            // shared IARRAY that later callbacks read.
            IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 291;
            if ( Functions.TestForTrue  ( ( CHKP[ (int)(IARRAY)])  ) ) 
                { 
                __context__.SourceCodeLine = 293;
                // Values 1 to 31 encode as (n << 1) + 1, e.g. 10 becomes 21. The low bit set makes
                // the reply read as on.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt( Functions.TestForTrue ( ( Functions.BoolToInt( LEVELIN[ (int)(IARRAY)].UshortValue >= 1 ) )) && Functions.TestForTrue( Functions.BoolToInt( LEVELIN[ (int)(IARRAY)].UshortValue <= 31 ) ) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 295;
                    ILEVEL [ (int)(IARRAY) ]  = (ushort) ( ((LEVELIN[ (int)(IARRAY) ].UshortValue) << ( 1 )) + (1) ) ; 
                    __context__.SourceCodeLine = 296;
                    // Only in-range levels set LEVELFLAG, so the next write reply shows its own
                    // value instead of LEVELSTORED.
                    LEVELFLAG = (ushort) ( 1 ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 301;
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt( LEVELIN[ (int)(IARRAY)].UshortValue > 31 ) )  ) ) 
                        { 
                        __context__.SourceCodeLine = 303;
                        // Any value above 31 is clamped to 63, which the reply shows as 31.
                        ILEVEL [ (int)(IARRAY) ]  = (ushort) ( 63 ) ; 
                        } 
                    
                    else 
                        {
                        __context__.SourceCodeLine = 307;
                        // A request of 0 encodes as 0, which the reply reads as off;
                        // WAITLEVELSTORED_CallbackFn skips saving it.
                        ILEVEL [ (int)(IARRAY) ]  = (ushort) ( 0 ) ; 
                        } 
                    
                    }
                
                __context__.SourceCodeLine = 311;
                // At most one level frame per 25-tick clock period. Changes that arrive while
                // CLOCK is 1 update ILEVEL but schedule no new send.
                if ( Functions.TestForTrue  ( ( Functions.Not( CLOCK ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 313;
                    CreateWait ( "WAITCLOCKON" , 1 , WAITCLOCKON_Callback ) ;
                    } 
                
                __context__.SourceCodeLine = 325;
                // Captures the channel for the NVRAM save so later LEVELIN events on other
                // channels do not redirect it.
                IARRAYLEVEL = (ushort) ( IARRAY ) ; 
                // Restarted on every level change, so the level is saved to NVRAM 50 ticks after
                // changes on this module stop.
                CreateWait ( "WAITLEVELSTORED" , 50 , WAITLEVELSTORED_Callback ) ;
                __context__.SourceCodeLine = 333;
                RetimeWait ( (int)( 50 ) , "WAITLEVELSTORED" ) ; 
                __context__.SourceCodeLine = 335;
                } 
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Sends the current encoded level of the channel in IARRAY and holds CLOCK at 1 for 25 ticks to
/// throttle further sends.
/// </summary>
public void WAITCLOCKON_CallbackFn( object stateInfo )
{

    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 315;
        // Raised before sending so LEVELIN changes during the clock period are not scheduled
        // again.
        CLOCK = (ushort) ( 1 ) ; 
        __context__.SourceCodeLine = 316;
        // Reads IARRAY and ILEVEL when the wait fires, so the newest level and the channel last
        // touched are sent.
        COMMANDTYPE (  __context__ , (ushort)( 3 ), (ushort)( IARRAY ), (ushort)( ILEVEL[ (int)(IARRAY)] ) ) ; 
        __context__.SourceCodeLine = 318;
        // Starts the 25-tick period after which WAITCLOCKOFF_CallbackFn drops CLOCK and a new send
        // can be scheduled.
        CreateWait ( "WAITCLOCKOFF" , 25 , WAITCLOCKOFF_Callback ) ;
        
        
    
    
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    
}

/// <summary>
/// Ends the throttle period so the next LEVELIN change can schedule a send.
/// </summary>
public void WAITCLOCKOFF_CallbackFn( object stateInfo )
{

    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 320;
        CLOCK = (ushort) ( 0 ) ; 
        
        
    
    
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    
}

/// <summary>
/// Saves the last encoded level of IARRAYLEVEL into NVRAM in feedback units. A level of 0 is not
/// saved, so turning a channel off keeps its previous on-level.
/// </summary>
public void WAITLEVELSTORED_CallbackFn( object stateInfo )
{

    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 327;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt( ILEVEL[ (int)(IARRAYLEVEL)] > 0 ) )  ) ) 
            { 
            __context__.SourceCodeLine = 329;
            // Stored value is ILEVEL >> 1: 21 becomes 10, 63 becomes 31.
            _SplusNVRAM . LEVELSTORED [ (int)(IARRAYLEVEL)]  = (ushort) ((ILEVEL[ (int)(IARRAYLEVEL) ]) >> ( 1 )) ; 
            } 
        
        
    
    
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    
}

/// <summary>
/// Sends an on frame for the pushed channel, only if a poll has marked it present.
/// </summary>
object DIM_ON_OnPush_2 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
        __context__.SourceCodeLine = 345;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
        __context__.SourceCodeLine = 347;
        // Unmarked channels are ignored entirely; nothing is sent and BUSY does not change.
        if ( Functions.TestForTrue  ( ( CHKP[ (int)(IARRAY)])  ) ) 
            { 
            __context__.SourceCodeLine = 349;
            // The LEVEL argument is not used for type 1; the value bytes are fixed inside
            // COMMANDTYPE.
            COMMANDTYPE (  __context__ , (ushort)( 1 ), (ushort)( IARRAY ), (ushort)( 0 ) ) ; 
            } 
        
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Sends an off frame for the pushed channel, only if a poll has marked it present.
/// </summary>
object DIM_OFF_OnPush_3 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
        __context__.SourceCodeLine = 355;
        IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
        __context__.SourceCodeLine = 357;
        if ( Functions.TestForTrue  ( ( CHKP[ (int)(IARRAY)])  ) ) 
            { 
            __context__.SourceCodeLine = 359;
            // Type 2 writes value bytes 0 and 0, and the reply then shows DIM_ON_F = 0 and
            // LEVELOUT = 0.
            COMMANDTYPE (  __context__ , (ushort)( 2 ), (ushort)( IARRAY ), (ushort)( 0 ) ) ; 
            } 
        
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Starts a poll that needs no channel and ignores CHKP, so it is the only way to populate the
/// presence table.
/// </summary>
object POLL_OnPush_4 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
        __context__.SourceCodeLine = 365;
        // ID 0 and LEVEL 0 are not used by the poll case, whose frames are fixed strings.
        COMMANDTYPE (  __context__ , (ushort)( 12 ), (ushort)( 0 ), (ushort)( 0 ) ) ; 
        
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Creates the arrays, the NVRAM structure, the 255-element signal arrays and the wait delegates,
/// then attaches the event handlers. It must run before FunctionMain, which indexes CHKP and
/// ILEVEL.
/// </summary>
public override void LogosSplusInitialize()
{
    // NVRAM structure is created first because LEVELSTORED is allocated on it below.
    _SplusNVRAM = new SplusNVRAM( this );
    
    // 256 slots so channels 1 to 255 can be indexed directly; slot 0 is unused.
    ILEVEL  = new ushort[ 256 ];
    CHKP  = new ushort[ 256 ];
    _SplusNVRAM.LEVELSTORED  = new ushort[ 256 ];
    // Capacity 512 holds the at most 478 bytes that three poll replies add.
    BUFF__DOLLAR__  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 512, this );
    
    POLL = new Crestron.Logos.SplusObjects.DigitalInput( POLL__DigitalInput__, this );
    m_DigitalInputList.Add( POLL__DigitalInput__, POLL );
    
    // InOutArray is filled at indexes 1 to 255, matching the 1-based values from
    // GetLastModifiedArrayIndex.
    DIM_ON = new InOutArray<Crestron.Logos.SplusObjects.DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        // Signal numbers DIM_ON__DigitalInput__ + i give 1 to 255 for this array; DIM_OFF starts
        // at 256 so the two ranges do not overlap.
        DIM_ON[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DIM_ON__DigitalInput__ + i, DIM_ON__DigitalInput__, this );
        m_DigitalInputList.Add( DIM_ON__DigitalInput__ + i, DIM_ON[i+1] );
    }
    
    DIM_OFF = new InOutArray<Crestron.Logos.SplusObjects.DigitalInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        DIM_OFF[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DIM_OFF__DigitalInput__ + i, DIM_OFF__DigitalInput__, this );
        m_DigitalInputList.Add( DIM_OFF__DigitalInput__ + i, DIM_OFF[i+1] );
    }
    
    BUSY = new Crestron.Logos.SplusObjects.DigitalOutput( BUSY__DigitalOutput__, this );
    m_DigitalOutputList.Add( BUSY__DigitalOutput__, BUSY );
    
    DIM_ON_F = new InOutArray<Crestron.Logos.SplusObjects.DigitalOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        DIM_ON_F[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( DIM_ON_F__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( DIM_ON_F__DigitalOutput__ + i, DIM_ON_F[i+1] );
    }
    
    LEVELIN = new InOutArray<Crestron.Logos.SplusObjects.AnalogInput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        LEVELIN[i+1] = new Crestron.Logos.SplusObjects.AnalogInput( LEVELIN__AnalogSerialInput__ + i, LEVELIN__AnalogSerialInput__, this );
        m_AnalogInputList.Add( LEVELIN__AnalogSerialInput__ + i, LEVELIN[i+1] );
    }
    
    LEVELOUT = new InOutArray<Crestron.Logos.SplusObjects.AnalogOutput>( 255, this );
    for( uint i = 0; i < 255; i++ )
    {
        LEVELOUT[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( LEVELOUT__AnalogSerialOutput__ + i, this );
        m_AnalogOutputList.Add( LEVELOUT__AnalogSerialOutput__ + i, LEVELOUT[i+1] );
    }
    
    // RX$ holds at most 255 bytes per change.
    RX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringInput( RX__DOLLAR____AnalogSerialInput__, 255, this );
    m_StringInputList.Add( RX__DOLLAR____AnalogSerialInput__, RX__DOLLAR__ );
    
    TX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( TX__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( TX__DOLLAR____AnalogSerialOutput__, TX__DOLLAR__ );
    
    // Delegates must exist before any handler calls CreateWait with them.
    CANCELBUFFERSHORT_Callback = new WaitFunction( CANCELBUFFERSHORT_CallbackFn );
    CANCELBUFFERLONG_Callback = new WaitFunction( CANCELBUFFERLONG_CallbackFn );
    WAITCLOCKON_Callback = new WaitFunction( WAITCLOCKON_CallbackFn );
    WAITCLOCKOFF_Callback = new WaitFunction( WAITCLOCKOFF_CallbackFn );
    WAITLEVELSTORED_Callback = new WaitFunction( WAITLEVELSTORED_CallbackFn );
    
    // One handler is added per element, all sharing a method; the method tells elements apart
    // through GetLastModifiedArrayIndex.
    RX__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( RX__DOLLAR___OnChange_0, false ) );
    for( uint i = 0; i < 255; i++ )
        LEVELIN[i+1].OnAnalogChange.Add( new InputChangeHandlerWrapper( LEVELIN_OnChange_1, false ) );
        
    for( uint i = 0; i < 255; i++ )
        DIM_ON[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DIM_ON_OnPush_2, false ) );
        
    for( uint i = 0; i < 255; i++ )
        DIM_OFF[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DIM_OFF_OnPush_3, false ) );
        
    POLL.OnDigitalPush.Add( new InputChangeHandlerWrapper( POLL_OnPush_4, false ) );
    
    // Registers the NVRAM structure's fields before it is handed to the base class.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    // Hands the structure to the base class so LEVELSTORED is held in nonvolatile storage.
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// No SIMPL# setup is needed.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    
}

/// <summary>
/// Passes the instance name, reference and string encoding to SplusObject; all setup happens in
/// LogosSplusInitialize.
/// </summary>
public UserModuleClass_BRIBELIA_DOMINA_MODBUS_DIMMER_V1_01 ( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType )
{
}


/// <summary>
/// Delegates for the five named waits, created in LogosSplusInitialize.
/// </summary>
WaitFunction CANCELBUFFERSHORT_Callback;
WaitFunction CANCELBUFFERLONG_Callback;
WaitFunction WAITCLOCKON_Callback;
WaitFunction WAITCLOCKOFF_Callback;
WaitFunction WAITLEVELSTORED_Callback;


/// <summary>
/// Signal numbering: POLL is digital input 0, DIM_ON takes 1 to 255 and DIM_OFF 256 to 510.
/// </summary>
const uint POLL__DigitalInput__ = 0;
const uint DIM_ON__DigitalInput__ = 1;
const uint DIM_OFF__DigitalInput__ = 256;
/// <summary>
/// BUSY is digital output 0 and DIM_ON_F outputs are 1 to 255.
/// </summary>
const uint BUSY__DigitalOutput__ = 0;
const uint DIM_ON_F__DigitalOutput__ = 1;
/// <summary>
/// RX$ and TX$ use serial position 0, and LEVELIN and LEVELOUT start at 1 for their 255 elements.
/// </summary>
const uint RX__DOLLAR____AnalogSerialInput__ = 0;
const uint TX__DOLLAR____AnalogSerialOutput__ = 0;
const uint LEVELIN__AnalogSerialInput__ = 1;
const uint LEVELOUT__AnalogSerialOutput__ = 1;

}
}
