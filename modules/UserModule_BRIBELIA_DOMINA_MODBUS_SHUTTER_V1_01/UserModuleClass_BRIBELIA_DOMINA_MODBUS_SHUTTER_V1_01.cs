/*
 * Controls up to 255 shutters over a serial link with the same frame layout and reply routing as
 * the dimmer module, but with channel addresses offset by 512. SHUTTERUP, SHUTTERDN and
 * SHUTTERSTOP pushes become single-byte write frames through COMMANDTYPE, and POLL sends one to
 * three read requests. A write reply (eighth byte 6) updates the up, down and stop feedback for
 * the channel in IARRAY and clears both limit outputs. Poll replies (eighth byte 3) are gathered
 * in BUFF$ and decoded per channel into moving and limit feedback. Channels are only controllable
 * after a poll marks them in CHKP.
 */
namespace UserModule_BRIBELIA_DOMINA_MODBUS_SHUTTER_V1_01
{
    using System;
    using Crestron.Logos.SplusLibrary;
    using Crestron.Logos.SplusObjects;
    using Crestron.SimplSharp;

    // Namespaces for Logos
    using Crestron.Logos;

    public class UserModuleClass_BRIBELIA_DOMINA_MODBUS_SHUTTER_V1_01 : SplusObject
    {
        
        /// <summary>
        /// Static, so shared by every instance of this class.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        
        DigitalInput POLL;
        /// <summary>
        /// Three 255-element, 1-based push arrays. The pushed index is the channel number, offset
        /// by 512 in the frame address.
        /// </summary>
        InOutArray<DigitalInput> SHUTTERUP;
        InOutArray<DigitalInput> SHUTTERDN;
        InOutArray<DigitalInput> SHUTTERSTOP;
        DigitalOutput BUSY;
        /// <summary>
        /// Per-channel direction and stop feedback. The write-reply callback sets these from the
        /// command byte, and poll replies set the up and down ones.
        /// </summary>
        InOutArray<DigitalOutput> SHUTTERUP_F;
        InOutArray<DigitalOutput> SHUTTERDN_F;
        InOutArray<DigitalOutput> SHUTTERSTOP_F;
        /// <summary>
        /// Limit feedback per channel. Only poll replies set these, and every write reply clears
        /// both for the channel in IARRAY.
        /// </summary>
        InOutArray<DigitalOutput> LIMITUP_F;
        InOutArray<DigitalOutput> LIMITDN_F;
        StringInput RX__DOLLAR__;
        StringOutput TX__DOLLAR__;
        /// <summary>
        /// Added to the channel to form the frame address; FunctionMain sets it to 512.
        /// </summary>
        ushort OFFSET = 0;
        /// <summary>
        /// Channel last named by a SHUTTERUP, SHUTTERDN or SHUTTERSTOP push. The write-reply
        /// callback applies its decoded state to whatever channel this holds when it runs.
        /// </summary>
        ushort IARRAY = 0;
        /// <summary>
        /// Poll-reply collection window in wait ticks (10 ms each by the Print below). It starts at
        /// 30.
        /// </summary>
        ushort TIMEBUFF = 0;
        /// <summary>
        /// Highest channel found in the last poll, 0 before any. It controls how many read requests
        /// a poll sends and the next window size.
        /// </summary>
        ushort LASTADDR = 0;
        /// <summary>
        /// Number of poll replies received in the current window. The first two add up to 200 bytes
        /// each to BUFF$, the third up to 78, and later ones add nothing.
        /// </summary>
        ushort X = 0;
        /// <summary>
        /// Presence flags per channel 1 to 255. A flag is set when a poll reply shows the channel,
        /// and every push handler sends nothing while it is 0.
        /// </summary>
        ushort[] CHKP;
        /// <summary>
        /// Collected poll-reply data, read as byte pairs per channel; at most 478 bytes in its 512
        /// capacity.
        /// </summary>
        CrestronString BUFF__DOLLAR__;
        /// <summary>
        /// Sends one frame for TYPE 1 (up), 2 (down), 3 (stop) or 4 (poll); any other TYPE sends
        /// nothing. Write frames carry the channel address and a final value byte of 8, 16 or 24.
        /// The write-reply callback switches on that same twelfth byte. BUSY is high for the whole
        /// call and the method always returns 0.
        /// </summary>
        private ushort COMMANDTYPE (  SplusExecutionContext __context__, ushort TYPE , ushort ID ) 
            { 
            CrestronString STR1;
            STR1  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
            
            __context__.SourceCodeLine = 80;
            // Channel 5 with OFFSET 512 gives address 517, sent as high byte 2 and low byte 5.
            ID = (ushort) ( (ID + OFFSET) ) ; 
            __context__.SourceCodeLine = 81;
            BUSY.Value = (ushort) ( 1 ) ; 
            __context__.SourceCodeLine = 82;
            STR1  .UpdateValue ( ""  ) ; 
            __context__.SourceCodeLine = 84;
            ushort __SPLS_TMPVAR__SWTCH_1__ = ((ushort)TYPE);
            
            if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_1__ == ( 1 ) ) ) ) 
                { 
                __context__.SourceCodeLine = 88;
                // Up frame: the twelfth byte is 8, which the write-reply callback matches in its
                // first case.
                STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\0" + "\u0008"  ) ; 
                __context__.SourceCodeLine = 89;
                MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                } 
            
            else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_1__ == ( 2 ) ) ) ) 
                { 
                __context__.SourceCodeLine = 94;
                // Down frame: the twelfth byte is 16, matched by the second case of the
                // write-reply callback.
                STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\0" + "\u0010"  ) ; 
                __context__.SourceCodeLine = 95;
                MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                } 
            
            else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_1__ == ( 3 ) ) ) ) 
                { 
                __context__.SourceCodeLine = 100;
                // Stop frame: the twelfth byte is 24, after which the reply sets only
                // SHUTTERSTOP_F.
                STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0006"  + Functions.Chr (  (int) ( Functions.High( (ushort) ( ID ) ) ) ) + Functions.Chr (  (int) ( Functions.Low( (ushort) ( ID ) ) ) ) + "\0" + "\u0018"  ) ; 
                __context__.SourceCodeLine = 101;
                MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                } 
            
            else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_1__ == ( 4 ) ) ) ) 
                { 
                __context__.SourceCodeLine = 106;
                // First read request, sent on every poll. It differs from the dimmer module's poll
                // frame only in the ninth byte.
                STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0002\u0001\u0000\u0064"  ) ; 
                __context__.SourceCodeLine = 107;
                MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                __context__.SourceCodeLine = 109;
                // A second request is sent when no channel has been found yet or the last poll
                // reached channel 100 or above.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue(Functions.BoolToInt( LASTADDR == 0 )) || Functions.TestForTrue(Functions.BoolToInt( LASTADDR >= 100 )) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 111;
                    // Ten ticks apart so each reply arrives separately and is counted by X.
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 112;
                    STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0002\u0065\u0000\u0064"  ) ; 
                    __context__.SourceCodeLine = 113;
                    MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                    } 
                
                __context__.SourceCodeLine = 116;
                // A third request is sent only for LASTADDR 0 or 200 and above; LASTADDR 120 gives
                // two requests in total.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue(Functions.BoolToInt( LASTADDR == 0 )) || Functions.TestForTrue(Functions.BoolToInt( LASTADDR >= 200 )) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 118;
                    Functions.Delay (  (int) ( 10 ) ) ; 
                    __context__.SourceCodeLine = 119;
                    STR1  .UpdateValue ( "\u0000\u0000\u0000\u0000\u0000\u0006\u0001\u0003\u0002\u00C9\u0000\u0027"  ) ; 
                    __context__.SourceCodeLine = 120;
                    MakeString ( TX__DOLLAR__ , "{0}", STR1 ) ; 
                    } 
                
                } 
            
            __context__.SourceCodeLine = 124;
            TYPE = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 125;
            // BUSY drops only after every frame of this call, including delays, has been sent.
            BUSY.Value = (ushort) ( 0 ) ; 
            
            return (ushort)( 0) ; 
            }
        
        /// <summary>
        /// Runs once after start-up. When initialization completes, it sets the address offset, the
        /// first 30-tick collection window and the reply counter, empties BUFF$, and clears
        /// presence for channels 1 to 255, so every control is blocked until a poll.
        /// </summary>
        public override object FunctionMain (  object __obj__ )  
            { 
            ushort I = 0;
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                
                __context__.SourceCodeLine = 134;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( WaitForInitializationComplete (  ) == 0 ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 136;
                    // Channel n maps to frame address n + 512.
                    OFFSET = (ushort) ( 512 ) ; 
                    __context__.SourceCodeLine = 137;
                    IARRAY = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 138;
                    // LASTADDR 0 makes the first poll send all three read requests.
                    LASTADDR = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 139;
                    TIMEBUFF = (ushort) ( 30 ) ; 
                    __context__.SourceCodeLine = 140;
                    X = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 141;
                    BUFF__DOLLAR__  .UpdateValue ( ""  ) ; 
                    __context__.SourceCodeLine = 143;
                    ushort __FN_FORSTART_VAL__1 = (ushort) ( 1 ) ;
                    ushort __FN_FOREND_VAL__1 = (ushort)( 255 ) ; 
                    int __FN_FORSTEP_VAL__1 = (int)( 1 ) ; 
                    // The loop covers I = 1 to 255 only; CHKP slot 0 stays unused.
                    for ( I  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
                        { 
                        __context__.SourceCodeLine = 145;
                        CHKP [ I] = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 143;
                        } 
                    
                    } 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            }
        
        /// <summary>
        /// Routes each RX$ change the same way as the dimmer module. Eighth byte 6 restarts a
        /// one-tick wait for the write-reply decoder. Eighth byte 3 appends the reply body to BUFF$
        /// and restarts the TIMEBUFF collection wait. Other input is left in RX$ untouched.
        /// </summary>
        object RX__DOLLAR___OnChange_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__eventInfo__);
                
                __context__.SourceCodeLine = 154;
                // Find returns the 1-based position, or 0 when absent, so TestForTrue on it is the
                // same as testing > 0.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue(Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ )) && Functions.TestForTrue(Functions.BoolToInt( Byte( RX__DOLLAR__ , 8 ) == 6 )) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 156;
                    // Creating and then retiming restarts the single-tick wait on each matching
                    // change, so decoding happens once after the last one.
                    CreateWait ( "CANCELBUFFERSHORT" , 1 , CANCELBUFFERSHORT_Callback ) ;
                    __context__.SourceCodeLine = 201;
                    RetimeWait ( (int)1, "CANCELBUFFERSHORT" ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 204;
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue(Functions.Find( "\u0000\u0000\u0000\u0000" , RX__DOLLAR__ )) && Functions.TestForTrue(Functions.BoolToInt( Byte( RX__DOLLAR__ , 8 ) == 3 )) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 206;
                        // Counts replies in this window to decide how much of each goes into
                        // BUFF$.
                        X = (ushort) ( (X + 1) ) ; 
                        __context__.SourceCodeLine = 207;
                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue(Functions.BoolToInt( X >= 1 )) && Functions.TestForTrue(Functions.BoolToInt( X <= 2 )) ))  ) ) 
                            { 
                            __context__.SourceCodeLine = 209;
                            // First two replies: up to 200 bytes starting at position 10, skipping
                            // the nine leading bytes.
                            BUFF__DOLLAR__  .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid ( RX__DOLLAR__ , (int)( 10 ) , (int)( 200 ) )  ) ; 
                            } 
                        
                        else 
                            {
                            __context__.SourceCodeLine = 211;
                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (X == 3))  ) ) 
                                { 
                                __context__.SourceCodeLine = 213;
                                // Third reply contributes at most 78 bytes, keeping BUFF$ at no
                                // more than 478 bytes.
                                BUFF__DOLLAR__  .UpdateValue ( BUFF__DOLLAR__ + Functions.Mid ( RX__DOLLAR__ , (int)( 10 ) , (int)( 78 ) )  ) ; 
                                } 
                            
                            }
                        
                        __context__.SourceCodeLine = 216;
                        // Window restarts on every poll reply; CANCELBUFFERLONG_CallbackFn runs
                        // only after TIMEBUFF ticks with no further reply.
                        CreateWait ( "CANCELBUFFERLONG" , TIMEBUFF , CANCELBUFFERLONG_Callback ) ;
                        __context__.SourceCodeLine = 308;
                        RetimeWait ( (int)TIMEBUFF, "CANCELBUFFERLONG" ) ; 
                        } 
                    
                    }
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eventInfo__); }
            return this;
            
        }
        
        /// <summary>
        /// Updates feedback for the channel in IARRAY from the twelfth byte of a write reply, the
        /// byte COMMANDTYPE sets to 8, 16 or 24. Both limit outputs for that channel are cleared
        /// whatever the byte was, and RX$ is emptied.
        /// </summary>
        public void CANCELBUFFERSHORT_CallbackFn( object stateInfo )
        {
        
            try
            {
                Wait __LocalWait__ = (Wait)stateInfo;
                SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
                __LocalWait__.RemoveFromList();
                
                
                __context__.SourceCodeLine = 158;
                // Any other value of the twelfth byte changes no direction or stop feedback,
                // though the limits are still cleared below.
                int __SPLS_TMPVAR__SWTCH_2__ = ((int)Byte( RX__DOLLAR__ , 12 ));
                
                if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_2__ == ( 8 ) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 162;
                    // Up command (8): if down feedback was on, it is replaced by stop. Otherwise
                    // stop is cleared and up is set.
                    if ( Functions.TestForTrue  ( ( SHUTTERDN_F[ IARRAY ].Value)  ) ) 
                        { 
                        __context__.SourceCodeLine = 164;
                        SHUTTERDN_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 165;
                        SHUTTERSTOP_F[ IARRAY ].Value = (ushort) ( 1 ) ; 
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 169;
                        SHUTTERSTOP_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 170;
                        SHUTTERUP_F[ IARRAY ].Value = (ushort) ( 1 ) ; 
                        } 
                    
                    } 
                
                else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_2__ == ( 16 ) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 176;
                    // Down command (16) mirrors the up case: up feedback on becomes stop,
                    // otherwise stop is cleared and down is set.
                    if ( Functions.TestForTrue  ( ( SHUTTERUP_F[ IARRAY ].Value)  ) ) 
                        { 
                        __context__.SourceCodeLine = 178;
                        SHUTTERUP_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 179;
                        SHUTTERSTOP_F[ IARRAY ].Value = (ushort) ( 1 ) ; 
                        } 
                    
                    else 
                        { 
                        __context__.SourceCodeLine = 183;
                        SHUTTERSTOP_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 184;
                        SHUTTERDN_F[ IARRAY ].Value = (ushort) ( 1 ) ; 
                        } 
                    
                    } 
                
                else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_2__ == ( 24 ) ) ) ) 
                    { 
                    __context__.SourceCodeLine = 190;
                    // Stop command (24) clears both directions and sets stop.
                    SHUTTERUP_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 191;
                    SHUTTERDN_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 192;
                    SHUTTERSTOP_F[ IARRAY ].Value = (ushort) ( 1 ) ; 
                    } 
                
                __context__.SourceCodeLine = 196;
                // Limits are cleared after every write reply for the channel in IARRAY; only a
                // later poll can set them again.
                LIMITUP_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 197;
                LIMITDN_F[ IARRAY ].Value = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 199;
                // Empties RX$ so the next reply is read from a fresh start.
                Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
        
        }
        
        /// <summary>
        /// Runs once the poll window closes. It walks BUFF$ in byte pairs: a first byte with bit 7
        /// set marks channel (I+1)/2 present, and the second byte (0 to 4) sets the up, down and
        /// limit feedback. It then clears BUFF$ and RX$ and sizes the next window from the highest
        /// channel found.
        /// </summary>
        public void CANCELBUFFERLONG_CallbackFn( object stateInfo )
        {
        
            try
            {
                Wait __LocalWait__ = (Wait)stateInfo;
                SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
                __LocalWait__.RemoveFromList();
                
                ushort I = 0;
                ushort ADDR = 0;
                
                __context__.SourceCodeLine = 221;
                X = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 222;
                ADDR = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 224;
                // TIMEBUFF is reset to 30 here and recomputed only after the Print, so the Print
                // always reports 300ms.
                TIMEBUFF = (ushort) ( 30 ) ; 
                __context__.SourceCodeLine = 228;
                ushort __FN_FORSTART_VAL__1 = (ushort) ( 1 ) ;
                // The bound is read once at loop start from the BUFF$ length when the window
                // closed.
                ushort __FN_FOREND_VAL__1 = (ushort)( Functions.Length( BUFF__DOLLAR__ ) ) ; 
                int __FN_FORSTEP_VAL__1 = (int)( 2 ) ; 
                for ( I  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
                    { 
                    __context__.SourceCodeLine = 230;
                    // Pairs whose first byte lacks bit 7 are skipped, leaving that channel's CHKP
                    // and feedback as they were.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt (Bit( BUFF__DOLLAR__ , (int)( I ) , (int)( 7 ) ) == 1))  ) ) 
                        { 
                        __context__.SourceCodeLine = 232;
                        ADDR = (ushort) ( (I + 1) / 2 ) ; 
                        __context__.SourceCodeLine = 233;
                        // Pairs are visited in rising order, so LASTADDR ends as the highest
                        // channel with bit 7 set.
                        LASTADDR = (ushort) ( (I + 1) / 2 ) ; 
                        __context__.SourceCodeLine = 234;
                        // Enables up, down and stop pushes for this channel; only FunctionMain
                        // clears the flag again.
                        CHKP [ ADDR] = (ushort) ( 1 ) ; 
                        __context__.SourceCodeLine = 236;
                        X = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 241;
                        // The second byte of the pair selects the feedback. Values 0 to 3 each set
                        // exactly one of the four outputs, 4 clears them all, and any other value
                        // leaves them unchanged. SHUTTERSTOP_F is never touched here.
                        int __SPLS_TMPVAR__SWTCH_3__ = ((int)Byte( BUFF__DOLLAR__ , (int)( (I + 1) ) ));
                        
                        if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_3__ == ( 0 ) ) ) ) 
                            { 
                            __context__.SourceCodeLine = 246;
                            SHUTTERUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 247;
                            // Status 0 sets only LIMITUP_F.
                            LIMITUP_F[ ADDR ].Value = (ushort) ( 1 ) ; 
                            __context__.SourceCodeLine = 248;
                            SHUTTERDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 249;
                            LIMITDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            } 
                        
                        else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_3__ == ( 1 ) ) ) ) 
                            { 
                            __context__.SourceCodeLine = 254;
                            // Status 1 sets only SHUTTERUP_F.
                            SHUTTERUP_F[ ADDR ].Value = (ushort) ( 1 ) ; 
                            __context__.SourceCodeLine = 255;
                            LIMITUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 256;
                            SHUTTERDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 257;
                            LIMITDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            } 
                        
                        else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_3__ == ( 2 ) ) ) ) 
                            { 
                            __context__.SourceCodeLine = 262;
                            SHUTTERUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 263;
                            LIMITUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 264;
                            SHUTTERDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 265;
                            // Status 2 sets only LIMITDN_F.
                            LIMITDN_F[ ADDR ].Value = (ushort) ( 1 ) ; 
                            } 
                        
                        else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_3__ == ( 3 ) ) ) ) 
                            { 
                            __context__.SourceCodeLine = 270;
                            SHUTTERUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 271;
                            LIMITUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 272;
                            // Status 3 sets only SHUTTERDN_F.
                            SHUTTERDN_F[ ADDR ].Value = (ushort) ( 1 ) ; 
                            __context__.SourceCodeLine = 273;
                            LIMITDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            } 
                        
                        else if ( Functions.TestForTrue  ( ( __SPLS_TMPVAR__SWTCH_3__ == ( 4 ) ) ) ) 
                            { 
                            __context__.SourceCodeLine = 278;
                            // Status 4 clears up, down and both limits.
                            SHUTTERUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 279;
                            LIMITUP_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 280;
                            SHUTTERDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            __context__.SourceCodeLine = 281;
                            LIMITDN_F[ ADDR ].Value = (ushort) ( 0 ) ; 
                            } 
                        
                        } 
                    
                    __context__.SourceCodeLine = 228;
                    }
                
                __context__.SourceCodeLine = 288;
                Print ( "TimeBuff= {0:d}ms\r\n" , (short)( TIMEBUFF * 10 ) ) ; 
                __context__.SourceCodeLine = 290;
                // Clears the collected data so the next poll starts with an empty buffer.
                BUFF__DOLLAR__  .UpdateValue ( ""  ) ; 
                __context__.SourceCodeLine = 292;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (LASTADDR >= 100))  ) ) 
                    { 
                    __context__.SourceCodeLine = 294;
                    // Window scales with the highest channel found: 140 gives 14 ticks and 250
                    // gives 25.
                    TIMEBUFF = (ushort) ( (LASTADDR / 10) ) ; 
                    } 
                
                else 
                    { 
                    __context__.SourceCodeLine = 298;
                    // Below channel 100 only one request is sent per poll, so a one-tick window is
                    // used.
                    TIMEBUFF = (ushort) ( 1 ) ; 
                    } 
                
                __context__.SourceCodeLine = 301;
                // Second reset of the reply counter, so the next poll window starts counting from
                // 0.
                X = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 305;
                // Clears the last poll reply from RX$.
                Functions.ClearBuffer ( RX__DOLLAR__ ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
        
        }
        
        /// <summary>
        /// Sends an up frame for the pushed channel, only if a poll has marked it present;
        /// otherwise nothing is sent and BUSY stays low.
        /// </summary>
        object SHUTTERUP_OnPush_1 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__eventInfo__);
                
                __context__.SourceCodeLine = 316;
                // The pushed element index (1 to 255) is stored in the shared IARRAY, which the
                // write-reply callback reads later.
                IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __eventInfo__ ) ) ; 
                __context__.SourceCodeLine = 317;
                if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ])  ) ) 
                    { 
                    __context__.SourceCodeLine = 319;
                    COMMANDTYPE (  __context__ , (ushort)( 1 ), (ushort)( IARRAY )) ; 
                    } 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eventInfo__); }
            return this;
            
        }
        
        /// <summary>
        /// Sends a down frame (value byte 16) for the pushed channel if a poll has marked it
        /// present.
        /// </summary>
        object SHUTTERDN_OnPush_2 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__eventInfo__);
                
                __context__.SourceCodeLine = 325;
                IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __eventInfo__ ) ) ; 
                __context__.SourceCodeLine = 326;
                if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ])  ) ) 
                    { 
                    __context__.SourceCodeLine = 328;
                    COMMANDTYPE (  __context__ , (ushort)( 2 ), (ushort)( IARRAY )) ; 
                    } 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eventInfo__); }
            return this;
            
        }
        
        /// <summary>
        /// Sends a stop frame (value byte 24) for the pushed channel if a poll has marked it
        /// present.
        /// </summary>
        object SHUTTERSTOP_OnPush_3 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__eventInfo__);
                
                __context__.SourceCodeLine = 334;
                IARRAY = (ushort) ( Functions.GetLastModifiedArrayIndex( __eventInfo__ ) ) ; 
                __context__.SourceCodeLine = 335;
                if ( Functions.TestForTrue  ( ( CHKP[ IARRAY ])  ) ) 
                    { 
                    __context__.SourceCodeLine = 337;
                    COMMANDTYPE (  __context__ , (ushort)( 3 ), (ushort)( IARRAY )) ; 
                    } 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eventInfo__); }
            return this;
            
        }
        
        /// <summary>
        /// Starts a poll regardless of CHKP; this is the only path that fills the presence table.
        /// </summary>
        object POLL_OnPush_4 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__eventInfo__);
                
                __context__.SourceCodeLine = 343;
                COMMANDTYPE (  __context__ , (ushort)( 4 ), (ushort)( 0 )) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eventInfo__); }
            return this;
            
        }
        
        
        /// <summary>
        /// Creates the presence table, the buffer, all 255-element signal arrays and the two wait
        /// delegates, then attaches one handler per input element. It must run before FunctionMain
        /// indexes CHKP.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            // The NVRAM structure has no fields, so nothing is persisted between restarts.
            _SplusNVRAM = new SplusNVRAM( this );
            
            // 256 slots so channels 1 to 255 index directly; slot 0 is unused.
            CHKP  = new ushort[ 256 ];
            // Capacity 512 holds the at most 478 bytes that three poll replies add.
            BUFF__DOLLAR__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 512, this );
            
            POLL = new DigitalInput( POLL__DigitalInput__, this );
            m_DigitalInputList.Add( POLL__DigitalInput__, POLL );
            
            // Arrays are filled at indexes 1 to 255, matching the 1-based values from
            // GetLastModifiedArrayIndex.
            SHUTTERUP = new InOutArray<DigitalInput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                // Signal number SHUTTERUP__DigitalInput__ + i; each block is 255 wide, so
                // SHUTTERDN starts at 256 and SHUTTERSTOP at 511 without overlap.
                SHUTTERUP[i+1] = new DigitalInput( SHUTTERUP__DigitalInput__ + i, SHUTTERUP__DigitalInput__, this );
                m_DigitalInputList.Add( SHUTTERUP__DigitalInput__ + i, SHUTTERUP[i+1] );
            }
            
            SHUTTERDN = new InOutArray<DigitalInput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                SHUTTERDN[i+1] = new DigitalInput( SHUTTERDN__DigitalInput__ + i, SHUTTERDN__DigitalInput__, this );
                m_DigitalInputList.Add( SHUTTERDN__DigitalInput__ + i, SHUTTERDN[i+1] );
            }
            
            SHUTTERSTOP = new InOutArray<DigitalInput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                SHUTTERSTOP[i+1] = new DigitalInput( SHUTTERSTOP__DigitalInput__ + i, SHUTTERSTOP__DigitalInput__, this );
                m_DigitalInputList.Add( SHUTTERSTOP__DigitalInput__ + i, SHUTTERSTOP[i+1] );
            }
            
            BUSY = new DigitalOutput( BUSY__DigitalOutput__, this );
            m_DigitalOutputList.Add( BUSY__DigitalOutput__, BUSY );
            
            SHUTTERUP_F = new InOutArray<DigitalOutput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                SHUTTERUP_F[i+1] = new DigitalOutput( SHUTTERUP_F__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( SHUTTERUP_F__DigitalOutput__ + i, SHUTTERUP_F[i+1] );
            }
            
            SHUTTERDN_F = new InOutArray<DigitalOutput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                SHUTTERDN_F[i+1] = new DigitalOutput( SHUTTERDN_F__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( SHUTTERDN_F__DigitalOutput__ + i, SHUTTERDN_F[i+1] );
            }
            
            SHUTTERSTOP_F = new InOutArray<DigitalOutput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                SHUTTERSTOP_F[i+1] = new DigitalOutput( SHUTTERSTOP_F__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( SHUTTERSTOP_F__DigitalOutput__ + i, SHUTTERSTOP_F[i+1] );
            }
            
            LIMITUP_F = new InOutArray<DigitalOutput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                LIMITUP_F[i+1] = new DigitalOutput( LIMITUP_F__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( LIMITUP_F__DigitalOutput__ + i, LIMITUP_F[i+1] );
            }
            
            LIMITDN_F = new InOutArray<DigitalOutput>( 255, this );
            for( uint i = 0; i < 255; i++ )
            {
                LIMITDN_F[i+1] = new DigitalOutput( LIMITDN_F__DigitalOutput__ + i, this );
                m_DigitalOutputList.Add( LIMITDN_F__DigitalOutput__ + i, LIMITDN_F[i+1] );
            }
            
            // RX$ holds at most 255 bytes per change.
            RX__DOLLAR__ = new StringInput( RX__DOLLAR____AnalogSerialInput__, 255, this );
            m_StringInputList.Add( RX__DOLLAR____AnalogSerialInput__, RX__DOLLAR__ );
            
            
            TX__DOLLAR__ = new StringOutput( TX__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( TX__DOLLAR____AnalogSerialOutput__, TX__DOLLAR__ );
            
            
            // The delegates must exist before the receive handler can create the named waits.
            CANCELBUFFERSHORT_Callback = new WaitFunction( CANCELBUFFERSHORT_CallbackFn );
            CANCELBUFFERLONG_Callback = new WaitFunction( CANCELBUFFERLONG_CallbackFn );
            
            RX__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( RX__DOLLAR___OnChange_0, false ) );
            // Each element gets its own handler instance, all calling one method that identifies
            // the element through GetLastModifiedArrayIndex.
            for( uint i = 0; i < 255; i++ )
                SHUTTERUP[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SHUTTERUP_OnPush_1, false ) );
                
            for( uint i = 0; i < 255; i++ )
                SHUTTERDN[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SHUTTERDN_OnPush_2, false ) );
                
            for( uint i = 0; i < 255; i++ )
                SHUTTERSTOP[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SHUTTERSTOP_OnPush_3, false ) );
                
            POLL.OnDigitalPush.Add( new InputChangeHandlerWrapper( POLL_OnPush_4, false ) );
            // Registers the empty NVRAM structure before handing it to the base class.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
        }
        
        /// <summary>
        /// No SIMPL# setup is needed.
        /// </summary>
        public override void LogosSimplSharpInitialize()
        {
            
            
        }
        
        /// <summary>
        /// Passes the instance name, reference and encoding to SplusObject; setup is done in
        /// LogosSplusInitialize.
        /// </summary>
        public UserModuleClass_BRIBELIA_DOMINA_MODBUS_SHUTTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
        private WaitFunction CANCELBUFFERSHORT_Callback;
        private WaitFunction CANCELBUFFERLONG_Callback;
        
        
        /// <summary>
        /// Input numbering: POLL is 0, then three 255-wide blocks starting at 1, 256 and 511.
        /// </summary>
        const uint POLL__DigitalInput__ = 0;
        const uint SHUTTERUP__DigitalInput__ = 1;
        const uint SHUTTERDN__DigitalInput__ = 256;
        const uint SHUTTERSTOP__DigitalInput__ = 511;
        /// <summary>
        /// Output numbering: BUSY is 0, then five 255-wide blocks starting at 1, 256, 511, 766 and
        /// 1021.
        /// </summary>
        const uint BUSY__DigitalOutput__ = 0;
        const uint SHUTTERUP_F__DigitalOutput__ = 1;
        const uint SHUTTERDN_F__DigitalOutput__ = 256;
        const uint SHUTTERSTOP_F__DigitalOutput__ = 511;
        const uint LIMITUP_F__DigitalOutput__ = 766;
        const uint LIMITDN_F__DigitalOutput__ = 1021;
        /// <summary>
        /// RX$ and TX$ both use serial position 0.
        /// </summary>
        const uint RX__DOLLAR____AnalogSerialInput__ = 0;
        const uint TX__DOLLAR____AnalogSerialOutput__ = 0;
        
        
        /// <summary>
        /// Returns 1 when obj is null and 0 otherwise.
        /// </summary>
        public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
        
        SplusNVRAM _SplusNVRAM = null;
        
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {  } 
            
        };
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
    }

}
