/*
 * Bridges up to five S+ string inputs onto a single TCP client socket and routes the socket's
 * replies back to one of five string outputs. Pushing ENABLE checks that the IP parameter has
 * exactly three dots and, if the socket is not already up, connects to IP and PORT. Releasing
 * ENABLE disconnects, and socket status events drive TCP_MODBUS_F. A frame on any input is
 * forwarded only if it contains four zero bytes and its byte 8 is 3, 6 or 16; a 6 or 16 frame sets
 * SETCOM, which blocks 3 frames until the WAITRSTCOM wait expires. RANGEADR keeps the index of the
 * last forwarded input, and each received chunk goes to that output if the matching MODULE
 * parameter is nonzero, after which the receive buffer is cleared.
 */
using System;
using Crestron;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_BRIBELIA_DOMINA_MODBUS_GATEWAY_V1_01
{
    public class UserModuleClass_BRIBELIA_DOMINA_MODBUS_GATEWAY_V1_01 : SplusObject
    {
        /// <summary>
        /// Static, so one lock object is shared by all instances of this module class.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Join and parameter indices used in LogosSplusInitialize to bind each signal. The two
        /// string arrays start at 0 and add the loop counter, so elements 1 to 5 take joins 0 to 4,
        /// and the parameters occupy 10 to 16.
        /// </summary>
        const uint FROM_MODULE__DOLLAR____AnalogSerialInput__ = 0;
        const uint TO_MODULE__DOLLAR____AnalogSerialOutput__ = 0;
        const uint ENABLE__DigitalInput__ = 0;
        const uint ENABLE_F__DigitalOutput__ = 0;
        const uint TCP_MODBUS_F__DigitalOutput__ = 1;
        const uint MODULE1__Parameter__ = 10;
        const uint MODULE2__Parameter__ = 11;
        const uint MODULE3__Parameter__ = 12;
        const uint MODULE4__Parameter__ = 13;
        const uint MODULE5__Parameter__ = 14;
        const uint IP__Parameter__ = 15;
        const uint PORT__Parameter__ = 16;
        /// <summary>
        /// Indexed 1 to 5, because LogosSplusInitialize creates its elements at i+1. Index n pairs
        /// with MODULEn and with TO_MODULE__DOLLAR__[n].
        /// </summary>
        InOutArray<StringInput> FROM_MODULE__DOLLAR__;
        InOutArray<StringOutput> TO_MODULE__DOLLAR__;
        DigitalInput ENABLE;
        DigitalOutput ENABLE_F;
        DigitalOutput TCP_MODBUS_F;
        /// <summary>
        /// Single client connection used by every input; LogosSplusInitialize creates it with a
        /// 255-character receive buffer.
        /// </summary>
        SplusTcpClient TCP_MODBUS;
        /// <summary>
        /// Index (1 to 5) of the input whose frame was last forwarded, or 0 after FunctionMain. The
        /// receive handler sends replies only to this index, so 0 routes nothing.
        /// </summary>
        ushort RANGEADR = 0;
        /// <summary>
        /// Write lockout flag. It is 1 from a forwarded function 6 or 16 frame until
        /// WAITRSTCOM_CallbackFn runs, and while it is 1 any function 3 frame is dropped.
        /// </summary>
        ushort SETCOM = 0;
        /// <summary>
        /// Treated as on/off switches in the receive handler: a reply for module n reaches its
        /// output only when MODULEn is nonzero.
        /// </summary>
        UShortParameter MODULE1;
        UShortParameter MODULE2;
        UShortParameter MODULE3;
        UShortParameter MODULE4;
        UShortParameter MODULE5;
        StringParameter IP;
        UShortParameter PORT;
        /// <summary>
        /// Callback for the WAITRSTCOM wait, bound to WAITRSTCOM_CallbackFn in
        /// LogosSplusInitialize.
        /// </summary>
        WaitFunction WAITRSTCOM_Callback;
        SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Returns 1 when the IP parameter holds exactly three '.' characters and 0 otherwise,
        /// printing the outcome either way. It runs at start-up and gates the connect in
        /// ENABLE_OnPush_0. Only dots are counted and the text between them is not examined, so two
        /// or four dots fail while any three-dot value passes.
        /// </summary>
        private ushort CHECKFORMATIP (  SplusExecutionContext __context__ )
        
            { 
            ushort CHECKRESULT = 0;
            
            ushort INDEX = 0;
            ushort CONTAIN = 0;
            
            
            __context__.SourceCodeLine = 143;
            ushort FORSTART = (ushort) ( 1 ) ;
            // Mid is 1-based, so INDEX runs from 1 to the length. With an empty IP, FOREND is 0,
            // the test INDEX <= FOREND fails at once, and CONTAIN stays 0, giving a result of 0.
            ushort FOREND = (ushort) ( Functions.Length( IP ) ) ;
            int FORSTEP = (int) ( 1 ) ;
            for( INDEX  = FORSTART; (FORSTEP > 0) ? ((INDEX >= FORSTART) && (INDEX <= FOREND)) : ((INDEX <= FORSTART) && (INDEX >= FOREND)) ; INDEX  += (ushort)FORSTEP ) 
                { 
                __context__.SourceCodeLine = 145;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.Mid( IP, (int)(INDEX), (int)(1) ) == "." ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 146;
                    CONTAIN = (ushort) ( (CONTAIN + 1) ) ; 
                    } 
                
                __context__.SourceCodeLine = 147;
                __context__.SourceCodeLine = 143;
                } 
            
            __context__.SourceCodeLine = 152;
            // Worked count: a dotted four-part address gives CONTAIN = 3 and a result of 1. A
            // three-part one gives 2, so the wrong-format message prints and 0 is returned.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( CONTAIN == 3 ))  ) ) 
                { 
                __context__.SourceCodeLine = 154;
                CHECKRESULT = (ushort) ( 1 ) ; 
                __context__.SourceCodeLine = 155;
                // Only the printed text differs when IP matches this literal; the result is 1 in
                // both branches.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( IP == "192.168.0.100" ))  ) ) 
                    {
                    __context__.SourceCodeLine = 157;
                    Print( "DEFAULT IP ADDRESS= \'{0}\'\r\n", "192.168.0.100" ) ; 
                    }
                
                else 
                    {
                    __context__.SourceCodeLine = 161;
                    Print( "IP ADDRESS= \'{0}\'\r\n", IP ) ; 
                    }
                
                } 
            
            else 
                {
                __context__.SourceCodeLine = 167;
                Print( "WRONG FORMAT IP ADDRESS! \'{0}\'\r\n", IP ) ; 
                }
            
            __context__.SourceCodeLine = 169;
            return (ushort)(CHECKRESULT);
            
            }
            
        /// <summary>
        /// Start-up entry that resets the routing index and write lockout, then runs the IP check
        /// once so its message is printed; the check's result is discarded. The block runs only
        /// when WaitForInitializationComplete() returns 0, since Not turns that into 1.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            
            __context__.SourceCodeLine = 176;
            if ( Functions.TestForTrue  ( ( Functions.Not( WaitForInitializationComplete( ) ))  ) ) 
                { 
                __context__.SourceCodeLine = 178;
                RANGEADR = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 179;
                SETCOM = (ushort) ( 0 ) ; 
                __context__.SourceCodeLine = 180;
                CHECKFORMATIP (  __context__  ) ; 
                } 
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            }
            
        /// <summary>
        /// Connects only when the IP check passes and TCP_MODBUS_F is 0, so a push while the socket
        /// is already connected does nothing. ENABLE_F is set to 1 right after the connect request,
        /// before any status event confirms the link. If the condition fails, ENABLE_F keeps its
        /// previous value.
        /// </summary>
        object ENABLE_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs) __EventInfo__;
            
            try
            {
            SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
            
            
            __context__.SourceCodeLine = 189;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( CHECKFORMATIP( __context__ ) ) && Functions.TestForTrue ( Functions.Not( TCP_MODBUS_F.Value ) ) ))  ) ) 
                { 
                __context__.SourceCodeLine = 191;
                // Uses the IP string and PORT parameter as they stand; the result of the attempt
                // is reported through TCP_MODBUS_OnSocketStatus_2.
                Functions.SocketConnectClient ( TCP_MODBUS , IP , (ushort)( PORT.Value ) , (ushort)( 1 ) ) ; 
                __context__.SourceCodeLine = 192;
                ENABLE_F  .Value = (ushort) ( 1 ) ; 
                } 
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __EventInfo__ ); }
            return this;
            
        } // End of event handler
        
        /// <summary>
        /// Disconnects and clears ENABLE_F unconditionally, whatever the socket state. TCP_MODBUS_F
        /// is left for the status handler to update.
        /// </summary>
        object ENABLE_OnRelease_1 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs) __EventInfo__;
            
            try
            {
            SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
            
            
            __context__.SourceCodeLine = 198;
            Functions.SocketDisconnectClient ( TCP_MODBUS ) ; 
            __context__.SourceCodeLine = 199;
            ENABLE_F  .Value = (ushort) ( 0 ) ; 
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __EventInfo__ ); }
            return this;
            
        } // End of event handler
        
        /// <summary>
        /// Mirrors the socket state onto TCP_MODBUS_F and prints a status line. Values outside 0 to
        /// 8 still clear the flag but print nothing.
        /// </summary>
        object TCP_MODBUS_OnSocketStatus_2 ( Object __Info__ )
        
            { 
            SocketEventInfo __eventInfo__ = (SocketEventInfo) __Info__;
            try
            {
            SplusExecutionContext __context__ = SplusThreadStartCode(__Info__);
            short SOCKCONSTAT = 0;
            
            
            __context__.SourceCodeLine = 208;
            SOCKCONSTAT = (short) ( __eventInfo__.SocketStatus ) ; 
            __context__.SourceCodeLine = 210;
            // Only status 2 sets the flag; every other value clears it. This is the connected flag
            // ENABLE_OnPush_0 checks before connecting again.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( SOCKCONSTAT == 2 ))  ) ) 
                { 
                __context__.SourceCodeLine = 212;
                TCP_MODBUS_F  .Value = (ushort) ( 1 ) ; 
                } 
            
            else 
                { 
                __context__.SourceCodeLine = 216;
                TCP_MODBUS_F  .Value = (ushort) ( 0 ) ; 
                } 
            
            __context__.SourceCodeLine = 219;
            // Chain of equality tests acting as a switch on the status code; the printed names
            // give the meaning of codes 0 to 8.
            int __SPLS_TMPVAR__SWTCH_1__ = ((int)SOCKCONSTAT);
            
                { 
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 0))  ) ) 
                    { 
                    __context__.SourceCodeLine = 222;
                    Print( "TCP Modbus Status= SOCKET_STATUS_NO_CONNECT\r\n" ) ; 
                    } 
                
                else 
                    {
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 1))  ) ) 
                        { 
                        __context__.SourceCodeLine = 224;
                        Print( "TCP Modbus Status= SOCKET_STATUS_WAITING\r\n" ) ; 
                        } 
                    
                    else 
                        {
                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 2))  ) ) 
                            { 
                            __context__.SourceCodeLine = 226;
                            Print( "TCP Modbus Status= SOCKET_STATUS_CONNECTED\r\n" ) ; 
                            } 
                        
                        else 
                            {
                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 3))  ) ) 
                                { 
                                __context__.SourceCodeLine = 228;
                                Print( "TCP Modbus Status= SOCKET_STATUS_CONNECT_FAILED\r\n" ) ; 
                                } 
                            
                            else 
                                {
                                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 4))  ) ) 
                                    { 
                                    __context__.SourceCodeLine = 230;
                                    Print( "TCP Modbus Status= SOCKET_STATUS_BROKEN_REMOTELY\r\n" ) ; 
                                    } 
                                
                                else 
                                    {
                                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 5))  ) ) 
                                        { 
                                        __context__.SourceCodeLine = 232;
                                        Print( "TCP Modbus Status= SOCKET_STATUS_BROKEN_LOCALLY\r\n" ) ; 
                                        } 
                                    
                                    else 
                                        {
                                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 6))  ) ) 
                                            { 
                                            __context__.SourceCodeLine = 234;
                                            Print( "TCP Modbus Status= SOCKET_STATUS_DNS_LOOKUP\r\n" ) ; 
                                            } 
                                        
                                        else 
                                            {
                                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 7))  ) ) 
                                                { 
                                                __context__.SourceCodeLine = 236;
                                                Print( "TCP Modbus Status= SOCKET_STATUS_DNS_FAILED\r\n" ) ; 
                                                } 
                                            
                                            else 
                                                {
                                                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( __SPLS_TMPVAR__SWTCH_1__ == 8))  ) ) 
                                                    { 
                                                    __context__.SourceCodeLine = 238;
                                                    Print( "TCP Modbus Status= SOCKET_STATUS_DNS_RESOLVED\r\n" ) ; 
                                                    } 
                                                
                                                }
                                            
                                            }
                                        
                                        }
                                    
                                    }
                                
                                }
                            
                            }
                        
                        }
                    
                    } 
                
                }
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __Info__ ); }
            return this;
            
        } // End of event handler
        
        /// <summary>
        /// Shared by all five inputs. It forwards a frame to the socket only while ENABLE is high
        /// and otherwise ignores the change. Frames that fail both tests below are dropped without
        /// any message.
        /// </summary>
        object FROM_MODULE__DOLLAR___OnChange_3 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __eventInfo__ = (SignalEventArgs) __EventInfo__;
            
            try
            {
            SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
            ushort IMODULE = 0;
            
            
            __context__.SourceCodeLine = 246;
            if ( Functions.TestForTrue  ( ( ENABLE  .Value)  ) ) 
                { 
                __context__.SourceCodeLine = 248;
                // The module that sent this frame. RANGEADR is shared state, and the receive handler
                // uses it as the address for the next reply; it takes the module only when its frame
                // is forwarded. If a second module's frame is forwarded before the first reply
                // arrives, that reply goes to the second module.
                IMODULE = (ushort) ( Functions.GetLastModifiedArrayIndex( __eventInfo__ ) ) ; 
                __context__.SourceCodeLine = 250;
                // Write path. In Modbus TCP the seven-byte MBAP header comes before the function
                // code, so byte 8 (1-based) is that code, and 6 and 16 are write functions. The
                // frame must also contain four consecutive zero bytes somewhere in it.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.Find( "\x00\x00\x00\x00" , FROM_MODULE__DOLLAR__[ IMODULE ] ) ) && Functions.TestForTrue ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.BoolToInt ( Byte( FROM_MODULE__DOLLAR__[ IMODULE ] , (int)( 8 ) ) == 6 ) ) || Functions.TestForTrue ( Functions.BoolToInt ( Byte( FROM_MODULE__DOLLAR__[ IMODULE ] , (int)( 8 ) ) == 16 ) ) ) ) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 252;
                    // Order matters: SETCOM and RANGEADR are set before the send, so reads are
                    // already locked out and an immediate reply is routed to this module.
                    SETCOM = (ushort) ( 1 ) ; 
                    RANGEADR = (ushort) ( IMODULE ) ; 
                    __context__.SourceCodeLine = 253;
                    Functions.SocketSend ( TCP_MODBUS , FROM_MODULE__DOLLAR__[ RANGEADR ] ) ; 
                    __context__.SourceCodeLine = 255;
                    // CreateWait starts the 300-unit lockout timer. RetimeWait restarts the named
                    // wait at 300, so each further write moves the end of the lockout to 300 after
                    // that write.
                    CreateWait ( "WAITRSTCOM" , 300 , WAITRSTCOM_Callback ) ;
                    __context__.SourceCodeLine = 259;
                    RetimeWait ( (int)( 300 ) , "WAITRSTCOM" ) ;
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 262;
                    // Read path: function code 3 with the same four-zero-byte test, forwarded only
                    // while SETCOM is 0. A read that arrives during a write lockout is discarded,
                    // not queued.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.BoolToInt ( Functions.TestForTrue ( Functions.Find( "\x00\x00\x00\x00" , FROM_MODULE__DOLLAR__[ IMODULE ] ) ) && Functions.TestForTrue ( Functions.BoolToInt ( Byte( FROM_MODULE__DOLLAR__[ IMODULE ] , (int)( 8 ) ) == 3 ) ) ) ) && Functions.TestForTrue ( Functions.Not( SETCOM ) ) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 264;
                        RANGEADR = (ushort) ( IMODULE ) ; 
                        Functions.SocketSend ( TCP_MODBUS , FROM_MODULE__DOLLAR__[ RANGEADR ] ) ; 
                        } 
                    
                    } 
                
                } 
            
            
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __EventInfo__ ); }
            return this;
            
        } // End of event handler
        
    /// <summary>
    /// Runs when WAITRSTCOM expires. RemoveFromList takes the finished wait off the module's wait
    /// list before the flag is cleared.
    /// </summary>
    public void WAITRSTCOM_CallbackFn( object stateInfo )
    {
        try {
            Wait __LocalWait__ = (Wait)stateInfo;
            SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
            __LocalWait__.RemoveFromList();
            
            
            __context__.SourceCodeLine = 257;
            // Ends the write lockout, and reads are forwarded again. Nothing else is reset;
            // RANGEADR keeps the module of the last forwarded frame.
            SETCOM = (ushort) ( 0 ) ; 
            
            
        
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Routes whatever is in the socket receive buffer to the output chosen by RANGEADR, then
    /// empties the buffer. The whole buffer goes out as one string. A reply split across two
    /// receive events reaches the output in two pieces, and two replies that arrive together reach
    /// one output together.
    /// </summary>
    object TCP_MODBUS_OnSocketReceive_4 ( Object __Info__ )
    
        { 
        SocketEventInfo __eventInfo__ = (SocketEventInfo) __Info__;
        try
        {
        SplusExecutionContext __context__ = SplusThreadStartCode(__Info__);
        CrestronString RXHEX;
        RXHEX  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 255, this );
        
        
        __context__.SourceCodeLine = 275;
        if ( Functions.TestForTrue  ( ( ENABLE  .Value)  ) ) 
            { 
            __context__.SourceCodeLine = 277;
            
            __context__.SourceCodeLine = 281;
            // Routing example: with RANGEADR = 3 and MODULE3 = 1, the buffer is copied to
            // TO_MODULE__DOLLAR__[3]. With MODULE3 = 0 or RANGEADR = 0, no branch matches and the
            // data is dropped.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( MODULE1  .Value ) && Functions.TestForTrue ( Functions.BoolToInt ( RANGEADR == 1 ) ) ))  ) ) 
                { 
                __context__.SourceCodeLine = 283;
                MakeString ( TO_MODULE__DOLLAR__[ 1 ] , "{0}", TCP_MODBUS.SocketRxBuf ) ; 
                } 
            
            else 
                {
                __context__.SourceCodeLine = 286;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( MODULE2  .Value ) && Functions.TestForTrue ( Functions.BoolToInt ( RANGEADR == 2 ) ) ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 288;
                    MakeString ( TO_MODULE__DOLLAR__[ 2 ] , "{0}", TCP_MODBUS.SocketRxBuf ) ; 
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 291;
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( MODULE3  .Value ) && Functions.TestForTrue ( Functions.BoolToInt ( RANGEADR == 3 ) ) ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 293;
                        MakeString ( TO_MODULE__DOLLAR__[ 3 ] , "{0}", TCP_MODBUS.SocketRxBuf ) ; 
                        } 
                    
                    else 
                        {
                        __context__.SourceCodeLine = 296;
                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( MODULE4  .Value ) && Functions.TestForTrue ( Functions.BoolToInt ( RANGEADR == 4 ) ) ))  ) ) 
                            { 
                            __context__.SourceCodeLine = 298;
                            MakeString ( TO_MODULE__DOLLAR__[ 4 ] , "{0}", TCP_MODBUS.SocketRxBuf ) ; 
                            } 
                        
                        else 
                            {
                            __context__.SourceCodeLine = 301;
                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( MODULE5  .Value ) && Functions.TestForTrue ( Functions.BoolToInt ( RANGEADR == 5 ) ) ))  ) ) 
                                { 
                                __context__.SourceCodeLine = 303;
                                MakeString ( TO_MODULE__DOLLAR__[ 5 ] , "{0}", TCP_MODBUS.SocketRxBuf ) ; 
                                } 
                            
                            }
                        
                        }
                    
                    }
                
                }
                __context__.SourceCodeLine = 306;
                // Runs whether or not a branch matched, so data that was not routed does not carry
                // into the next reply. It sits inside the ENABLE test, so with ENABLE low the
                // buffer is left as it is.
                Functions.ClearBuffer ( TCP_MODBUS.SocketRxBuf ) ; 
                } 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __Info__ ); }
        return this;
        
    } // End of event handler
    
    /// <summary>
    /// Creates every signal, parameter and the socket, then registers the handlers; the socket and
    /// each string input have a capacity of 255.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        // Hands the initial-parameters class this socket info's host-name resolver.
        SocketInfo __socket = new SocketInfo( 1, this );
        
        InitialParametersClass.ResolveHostName = new InitialParametersClass.ResolveHostNameFunctionDelegate(__socket.ResolveHostName);
        
        _SplusNVRAM = new SplusNVRAM( this );
        TCP_MODBUS  = new SplusTcpClient ( 255, this );
        ENABLE  = new Crestron.Logos.SplusObjects.DigitalInput( ENABLE__DigitalInput__, this );
        m_DigitalInputList.Add( ENABLE__DigitalInput__, ENABLE );
        
        ENABLE_F  = new Crestron.Logos.SplusObjects.DigitalOutput( ENABLE_F__DigitalOutput__, this );
        m_DigitalOutputList.Add( ENABLE_F__DigitalOutput__, ENABLE_F );
        
        TCP_MODBUS_F  = new Crestron.Logos.SplusObjects.DigitalOutput( TCP_MODBUS_F__DigitalOutput__, this );
        m_DigitalOutputList.Add( TCP_MODBUS_F__DigitalOutput__, TCP_MODBUS_F );
        
        FROM_MODULE__DOLLAR__ = new InOutArray<StringInput>( 5, this );
        for( uint i = 0; i < 5; i++ )
        {
            // Element i+1 takes join base + i, so element 1 is join 0 and element 5 is join 4; the
            // second argument passes the array's base index.
            FROM_MODULE__DOLLAR__[i+1] = new Crestron.Logos.SplusObjects.StringInput( FROM_MODULE__DOLLAR____AnalogSerialInput__ + i, FROM_MODULE__DOLLAR____AnalogSerialInput__, 255, this );
            m_StringInputList.Add( FROM_MODULE__DOLLAR____AnalogSerialInput__ + i, FROM_MODULE__DOLLAR__[i+1] );
        }
        
        TO_MODULE__DOLLAR__ = new InOutArray<StringOutput>( 5, this );
        for( uint i = 0; i < 5; i++ )
        {
            TO_MODULE__DOLLAR__[i+1] = new Crestron.Logos.SplusObjects.StringOutput( TO_MODULE__DOLLAR____AnalogSerialOutput__ + i, this );
            m_StringOutputList.Add( TO_MODULE__DOLLAR____AnalogSerialOutput__ + i, TO_MODULE__DOLLAR__[i+1] );
        }
        
        MODULE1 = new UShortParameter( MODULE1__Parameter__, this );
        m_ParameterList.Add( MODULE1__Parameter__, MODULE1 );
        
        MODULE2 = new UShortParameter( MODULE2__Parameter__, this );
        m_ParameterList.Add( MODULE2__Parameter__, MODULE2 );
        
        MODULE3 = new UShortParameter( MODULE3__Parameter__, this );
        m_ParameterList.Add( MODULE3__Parameter__, MODULE3 );
        
        MODULE4 = new UShortParameter( MODULE4__Parameter__, this );
        m_ParameterList.Add( MODULE4__Parameter__, MODULE4 );
        
        MODULE5 = new UShortParameter( MODULE5__Parameter__, this );
        m_ParameterList.Add( MODULE5__Parameter__, MODULE5 );
        
        PORT = new UShortParameter( PORT__Parameter__, this );
        m_ParameterList.Add( PORT__Parameter__, PORT );
        
        IP = new StringParameter( IP__Parameter__, this );
        m_ParameterList.Add( IP__Parameter__, IP );
        
        
        WAITRSTCOM_Callback = new WaitFunction( WAITRSTCOM_CallbackFn );
        ENABLE.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENABLE_OnPush_0, false ) );
        ENABLE.OnDigitalRelease.Add( new InputChangeHandlerWrapper( ENABLE_OnRelease_1, false ) );
        TCP_MODBUS.OnSocketStatus.Add( new SocketHandlerWrapper( TCP_MODBUS_OnSocketStatus_2, false ) );
        // All five inputs get the same change handler, which tells them apart with
        // GetLastModifiedArrayIndex.
        for( uint i = 0; i < 5; i++ )
            FROM_MODULE__DOLLAR__[i+1].OnSerialChange.Add( new InputChangeHandlerWrapper( FROM_MODULE__DOLLAR___OnChange_3, false ) );
            
        TCP_MODBUS.OnSocketReceive.Add( new SocketHandlerWrapper( TCP_MODBUS_OnSocketReceive_4, false ) );
        
        // The NVRAM structure declares no fields, so this registers an empty store before it is
        // assigned to NVRAM.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
    }
    
    /// <summary>
    /// Empty: no SIMPL# initialisation is done.
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding to SplusObject; signals are
    /// created later in LogosSplusInitialize.
    /// </summary>
    public UserModuleClass_BRIBELIA_DOMINA_MODBUS_GATEWAY_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) 
        { 
        } 
        
    /// <summary>
    /// Returns 1 for null and 0 otherwise, giving the integer truth values S+ code uses.
    /// </summary>
    public int IsNull(object obj)
    {
        if (obj == null) return 1;
        return 0;
    }
    /// <summary>
    /// Holds no fields; constructed in LogosSplusInitialize and assigned to NVRAM.
    /// </summary>
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
        
    }
    
    
    /// <summary>
    /// Wraps CEvent so each bool result becomes 1 or 0, while Close passes straight through.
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
    /// Same wrapping for CMutex: WaitForMutex turns true into 1 and false into 0, and Close and
    /// ReleaseMutex pass straight through.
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
