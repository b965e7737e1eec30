/*
 * Bridges a control-program module's input and output signals to a MainProg instance named
 * SYROTEC. Pushes and analog changes on the inputs become MainProg commands: set all digital
 * outputs, set, clear or toggle one, set an analog output, and learn, send or delete an IR code.
 * MainProg reports back through five delegates, which are attached in FunctionMain before
 * Initialize is called with the IP and PORT parameters. Those callbacks turn connection state,
 * packed bit arrays, analog arrays and single-point packets into the feedback outputs.
 * LogosSplusInitialize must run first, because it creates every signal object that the handlers
 * and callbacks index.
 */
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronThread;
using Amib.Threading;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;

using RenviTra;

namespace UserModule_SYROTEC_CTRL
{
    /// <summary>
    /// Array signals are 1-based: element 1 is the first of each InOutArray, matching the i+1 used
    /// when they are built.
    /// </summary>
    public class UserModuleClass_SYROTEC_CTRL : SplusObject
    {
        /// <summary>
        /// Being static, this one lock object is shared by every instance of the module in the
        /// program, not held per instance.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        
        
        /// <summary>
        /// Single push inputs, each routed to its own handler that issues one MainProg command.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalInput DO_ALL_ON;
        Crestron.Logos.SplusObjects.DigitalInput DO_ALL_OFF;
        Crestron.Logos.SplusObjects.DigitalInput IR_LEARN;
        Crestron.Logos.SplusObjects.DigitalInput IR_SEND;
        Crestron.Logos.SplusObjects.DigitalInput IR_DELETE;
        /// <summary>
        /// 128-element push arrays; the pushed element's 1-based index is passed to MainProg as the
        /// output number.
        /// </summary>
        InOutArray<DigitalInput> DO_ON;
        InOutArray<DigitalInput> DO_OFF;
        InOutArray<DigitalInput> DO_TOGGLE;
        /// <summary>
        /// IR_ID selects the stored IR code for learn, send and delete; IR_TUBE is passed only to
        /// IrLearn.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogInput IR_ID;
        Crestron.Logos.SplusObjects.AnalogInput IR_TUBE;
        /// <summary>
        /// 32 analog levels; a change on element n sends n and its new value to SetAo.
        /// </summary>
        InOutArray<AnalogInput> AO_VALUE;
        /// <summary>
        /// Mirrors the flag MainProg passes to CONNECTIONCALLFN.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalOutput CONNECTED;
        /// <summary>
        /// Pulsed by SINGLELOOPCALLFN according to the result code of an IRLEARN packet.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalOutput IR_LEARN_OK;
        Crestron.Logos.SplusObjects.DigitalOutput IR_LEARN_TIMEOUT;
        Crestron.Logos.SplusObjects.DigitalOutput IR_LEARN_ERROR;
        /// <summary>
        /// DI_FB and DO_FB hold 128 points each, filled from bulk bit arrays or from single-point
        /// packets.
        /// </summary>
        InOutArray<DigitalOutput> DI_FB;
        InOutArray<DigitalOutput> DO_FB;
        /// <summary>
        /// Set to the Loop field of an IRLEARN packet.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogOutput IR_MARK_FB;
        /// <summary>
        /// 64 analog feedback values from AIALLCALLFN; AO_FB holds 32 values, written only by
        /// single "AO" packets.
        /// </summary>
        InOutArray<AnalogOutput> AI_FB;
        InOutArray<AnalogOutput> AO_FB;
        
        /// <summary>
        /// Created in LogosSimplSharpInitialize; every handler and FunctionMain call into it, so it
        /// must exist before any input event fires.
        /// </summary>
        MainProg SYROTEC;
        /// <summary>
        /// PORT and IP are read once in FunctionMain and passed to Initialize.
        /// </summary>
        UShortParameter PORT;
        StringParameter IP;
        /// <summary>
        /// Has no members; it is registered as the module's NVRAM block at the end of
        /// LogosSplusInitialize.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps CEvent so Reset, Set and Wait return 1 or 0 instead of a bool.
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
        /// Wraps CMutex so WaitForMutex returns 1 or 0 instead of a bool.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public new void Close() { base.Close(); }
            public new void ReleaseMutex() { base.ReleaseMutex(); }
            public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; } 
         }
        
        /// <summary>
        /// Called by MainProg through ConnectionCallBack. It copies the flag to CONNECTED and, on a
        /// nonzero flag, asks the device for a full read of outputs, then of inputs. There is no
        /// catch block, so an exception thrown here goes back to the MainProg caller after
        /// ObjectFinallyHandler runs.
        /// </summary>
        public void CONNECTIONCALLFN ( ushort CONNECTION )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                __context__.SourceCodeLine = 56;
                CONNECTED . Value = CONNECTION ; 
                __context__.SourceCodeLine = 57;
                // A zero flag only clears CONNECTED and sends no reads.
                if ( Functions.TestForTrue  ( ( CONNECTION)  ) ) 
                    {
                    __context__.SourceCodeLine = 59;
                    SYROTEC . ReadAllDo ( ) ; 
                    __context__.SourceCodeLine = 60;
                    // Delay blocks this callback's thread between the two requests, so ReadAllDi
                    // is issued after ReadAllDo and not alongside it.
                    Functions.Delay (  200 ) ; 
                    __context__.SourceCodeLine = 61;
                    SYROTEC . ReadAllDi ( ) ; 
                    } 
                
            }
            finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Called through DiAllCallBack with packed digital input states, eight points per array
    /// element and least significant bit first: bit J of Data[I] drives DI_FB[I*8 + J + 1].
    /// </summary>
    public void DIALLCALLFN ( RenviTra.UshortArrayArg RET ) 
        { 
        ushort LEN = 0;
        ushort I = 0;
        ushort J = 0;
        
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 68;
        LEN = RET.Count ; 
        __context__.SourceCodeLine = 69;
        // Caps the elements decoded at 16, because 16 * 8 = 128 fills DI_FB exactly. For example,
        // Count 20 gives 160 > 128, so only Data[0] to Data[15] are used; Count 16 gives 128,
        // which is not greater, and keeps all 16.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (LEN * 8 > 128))  ) ) 
            {
            __context__.SourceCodeLine = 70;
            LEN = 16 ; 
            } 
        
        __context__.SourceCodeLine = 71;
        ushort __FN_FOREND_VAL__1 = (ushort)(LEN - 1); 
        int __FN_FORSTEP_VAL__1 = 1; 
        for ( I  = 0 ; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= 0) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= 0) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
            { 
            __context__.SourceCodeLine = 73;
            ushort __FN_FOREND_VAL__2 = 7; 
            int __FN_FORSTEP_VAL__2 = 1; 
            for ( J  = 0 ; (__FN_FORSTEP_VAL__2 > 0)  ? ( (J  >= 0) && (J  <= __FN_FOREND_VAL__2) ) : ( (J  <= 0) && (J  >= __FN_FOREND_VAL__2) ) ; J  += (ushort)__FN_FORSTEP_VAL__2) 
                { 
                __context__.SourceCodeLine = 75;
                // The masked bit is written as is, so a set bit gives a nonzero value that is not
                // 1 except for bit 0. For example, Data[1] = 0x05 writes 1 to DI_FB[9], 0 to
                // DI_FB[10] and 4 to DI_FB[11].
                DI_FB [ (I * 8) + J + 1] . Value = (ushort) ( (RET.Data[I] & (1 << J)) ) ; 
                __context__.SourceCodeLine = 73;
                } 
            
            __context__.SourceCodeLine = 71;
            } 
        
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Same decoding as DIALLCALLFN, driving DO_FB from DoAllCallBack data. Bit J of Data[I] maps
    /// to DO_FB[I*8 + J + 1], and more than 16 elements are capped at 16.
    /// </summary>
    public void DOALLCALLFN ( RenviTra.UshortArrayArg RET ) 
        { 
        ushort LEN = 0;
        ushort I = 0;
        ushort J = 0;
        
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 83;
        LEN = RET.Count ; 
        __context__.SourceCodeLine = 84;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (LEN * 8 > 128))  ) ) 
            {
            __context__.SourceCodeLine = 85;
            LEN = 16 ; 
            } 
        
        __context__.SourceCodeLine = 86;
        ushort __FN_FOREND_VAL__1 = (ushort)(LEN - 1); 
        int __FN_FORSTEP_VAL__1 = 1; 
        for ( I  = 0 ; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= 0) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= 0) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
            { 
            __context__.SourceCodeLine = 88;
            ushort __FN_FOREND_VAL__2 = 7; 
            int __FN_FORSTEP_VAL__2 = 1; 
            for ( J  = 0 ; (__FN_FORSTEP_VAL__2 > 0)  ? ( (J  >= 0) && (J  <= __FN_FOREND_VAL__2) ) : ( (J  <= 0) && (J  >= __FN_FOREND_VAL__2) ) ; J  += (ushort)__FN_FORSTEP_VAL__2) 
                { 
                __context__.SourceCodeLine = 90;
                // Example: Data[0] = 0x80 sets only DO_FB[8], with value 128, and clears DO_FB[1]
                // to DO_FB[7].
                DO_FB [ (I * 8) + J + 1] . Value = (ushort) ( (RET.Data[I] & (1 << J)) ) ; 
                __context__.SourceCodeLine = 88;
                } 
            
            __context__.SourceCodeLine = 86;
            } 
        
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Called through AiAllCallBack. It copies one analog value per array element into AI_FB,
    /// shifting the array's 0-based indexing to the outputs' 1-based indexing.
    /// </summary>
    public void AIALLCALLFN ( RenviTra.UshortArrayArg RET ) 
        { 
        ushort LEN = 0;
        ushort I = 0;
        
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 98;
        LEN = RET.Count ; 
        __context__.SourceCodeLine = 99;
        // AI_FB has 64 elements, so at most 64 values are copied; for example, Count 70 copies
        // Data[0] to Data[63].
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (LEN > 64))  ) ) 
            {
            __context__.SourceCodeLine = 100;
            LEN = 64 ; 
            } 
        
        __context__.SourceCodeLine = 101;
        ushort __FN_FOREND_VAL__1 = LEN; 
        int __FN_FORSTEP_VAL__1 = 1; 
        for ( I  = 1 ; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= 1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= 1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
            { 
            __context__.SourceCodeLine = 102;
            // Data[I - 1] feeds AI_FB[I], so Data[0] lands on AI_FB[1].
            AI_FB [ I] . Value = RET.Data[I - 1] ; 
            __context__.SourceCodeLine = 101;
            } 
        
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Called through SingleLoopCallBack for one point's update. PacketType picks the target array
    /// and Loop is its 1-based index. Packet types other than "DI", "DO", "AO" and "IRLEARN" are
    /// ignored without any output.
    /// </summary>
    public void SINGLELOOPCALLFN ( RenviTra.SingleLoopArg DATA ) 
        { 
        ushort IND = 0;
        ushort VAL = 0;
        CrestronString TYP;
        // Holds up to 10 ASCII characters; it is replaced by the packet's PacketType on the first
        // step.
        TYP  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 10, this );
        
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 109;
        TYP  = (CrestronString) ( DATA . PacketType ) ; 
        __context__.SourceCodeLine = 110;
        IND = DATA . Loop ; 
        __context__.SourceCodeLine = 111;
        VAL = DATA . Value ; 
        __context__.SourceCodeLine = 112;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TYP  ==  "DI" ))  ) ) 
            {
            __context__.SourceCodeLine = 114;
            // DI and DO indices above 128 are dropped, since those arrays end at 128.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (IND <= 128))  ) ) 
                {
                __context__.SourceCodeLine = 115;
                DI_FB [ IND] . Value = VAL ; 
                }
            
            } 
        
        else 
            {
            __context__.SourceCodeLine = 117;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TYP  ==  "DO" ))  ) ) 
                {
                __context__.SourceCodeLine = 119;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (IND <= 128))  ) ) 
                    {
                    __context__.SourceCodeLine = 120;
                    DO_FB [ IND] . Value = VAL ; 
                    }
                
                } 
            
            else 
                {
                __context__.SourceCodeLine = 122;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TYP  ==  "AO" ))  ) ) 
                    {
                    __context__.SourceCodeLine = 124;
                    // AO_FB has only 32 elements, so the limit here is 32 rather than 128.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt (IND <= 32))  ) ) 
                        {
                        __context__.SourceCodeLine = 125;
                        AO_FB [ IND] . Value = VAL ; 
                        }
                    
                    } 
                
                else 
                    {
                    __context__.SourceCodeLine = 127;
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TYP  ==  "IRLEARN" ))  ) ) 
                        {
                        __context__.SourceCodeLine = 129;
                        // For IRLEARN packets Loop carries the slot number shown on IR_MARK_FB,
                        // and Value carries the result code.
                        IR_MARK_FB  .Value = IND ; 
                        __context__.SourceCodeLine = 130;
                        // 0 pulses IR_LEARN_OK, 1 pulses IR_LEARN_TIMEOUT and 2 pulses
                        // IR_LEARN_ERROR, each with duration argument 100; any other code updates
                        // IR_MARK_FB but pulses nothing.
                        switch ( VAL )
                            { 
                            case ( 0 ) : 
                                {
                                __context__.SourceCodeLine = 133;
                                Functions.Pulse ( 100, IR_LEARN_OK ) ; 
                                break ; 
                                } 
                            case ( 1 ) : 
                                {
                                __context__.SourceCodeLine = 135;
                                Functions.Pulse ( 100, IR_LEARN_TIMEOUT ) ; 
                                break ; 
                                } 
                            case ( 2 ) : 
                                {
                                __context__.SourceCodeLine = 137;
                                Functions.Pulse ( 100, IR_LEARN_ERROR ) ; 
                                break ; 
                                } 
                            
                            } 
                        
                        }
                    
                    }
                
                }
            
            }
        
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Sends SetDoAll(1) on a push. Exceptions go to ObjectCatchHandler, and ObjectFinallyHandler
    /// receives the event arguments, as in every input handler below.
    /// </summary>
    object DO_ALL_ON_OnPush_0 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 144;
            SYROTEC . SetDoAll (  1 ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Sends SetDoAll(0) on a push; like the single-output handlers, it leaves DO_FB alone and waits
/// for device feedback.
/// </summary>
object DO_ALL_OFF_OnPush_1 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 149;
            SYROTEC . SetDoAll (  0 ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// One handler serves all 128 DO_ON elements, so it must ask which one was pushed before calling
/// SetDo(index, 1).
/// </summary>
object DO_ON_OnPush_2 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            ushort INDEX = 0;
            
            
            __context__.SourceCodeLine = 155;
            // Returns the 1-based element number; for example, a push on the third DO_ON input
            // gives 3.
            INDEX = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 156;
            SYROTEC . SetDo (  INDEX, 1 ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Same as DO_ON_OnPush_2, but sends SetDo(index, 0).
/// </summary>
object DO_OFF_OnPush_3 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            ushort INDEX = 0;
            
            
            __context__.SourceCodeLine = 162;
            INDEX = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 163;
            SYROTEC . SetDo (  INDEX, 0 ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Sends SetDoToggle for the pushed element and then inverts that DO_FB locally, without waiting
/// for the device to report.
/// </summary>
object DO_TOGGLE_OnPush_4 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            ushort INDEX = 0;
            
            
            __context__.SourceCodeLine = 169;
            INDEX = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 170;
            SYROTEC . SetDoToggle (  INDEX ) ; 
            __context__.SourceCodeLine = 171;
            // Not turns a high value into 0 and a low one into 1. A later DOALLCALLFN or "DO"
            // packet overwrites this guessed value with what the device reports.
            DO_FB [ INDEX] . Value = (ushort) ( Functions.Not( DO_FB[ INDEX ] .  Value ) ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Fires on any change of an AO_VALUE element and forwards the element number and its current
/// value.
/// </summary>
object AO_VALUE_OnChange_5 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            ushort INDEX = 0;
            
            
            __context__.SourceCodeLine = 177;
            INDEX = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
            __context__.SourceCodeLine = 178;
            // Reads the value again from the array after the event, so the number sent is the one
            // the element holds at this moment.
            SYROTEC . SetAo (  INDEX, AO_VALUE[ INDEX ] .  UshortValue ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Passes the current IR_ID and IR_TUBE values to IrLearn; the outcome comes back later as an
/// IRLEARN packet in SINGLELOOPCALLFN.
/// </summary>
object IR_LEARN_OnPush_6 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 183;
            SYROTEC . IrLearn (  IR_ID  .UshortValue, IR_TUBE  .UshortValue) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Sends the IR code stored under the current IR_ID.
/// </summary>
object IR_SEND_OnPush_7 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 188;
            SYROTEC . IrSend (  IR_ID  .UshortValue) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Deletes the IR code stored under the current IR_ID.
/// </summary>
object IR_DELETE_OnPush_8 ( Object __EventInfo__ )
    
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 193;
            SYROTEC . IrDelete (  IR_ID  .UshortValue) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Startup entry point. It waits for initialization, attaches the five callbacks, then starts
/// MainProg with the configured address and port.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
        
        
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 198;
            // A negative result returns at once, leaving no callbacks attached and Initialize
            // uncalled, so the module never connects.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (  WaitForInitializationComplete() < 0 ))  ) ) 
                {
                __context__.SourceCodeLine = 200;
                return  __obj__ ; 
                }
            
            __context__.SourceCodeLine = 203;
            // Each delegate is attached before Initialize, so anything MainProg reports once
            // started already has a handler.
            SYROTEC . ConnectionCallBack = new MainProg.DelegateConnection( CONNECTIONCALLFN ) ; 
            __context__.SourceCodeLine = 204;
            SYROTEC . DiAllCallBack = new MainProg.DelegateDiAll( DIALLCALLFN ) ; 
            __context__.SourceCodeLine = 205;
            SYROTEC . DoAllCallBack = new MainProg.DelegateDoAll( DOALLCALLFN ) ; 
            __context__.SourceCodeLine = 206;
            SYROTEC . AiAllCallBack = new MainProg.DelegateAiAll( AIALLCALLFN ) ; 
            __context__.SourceCodeLine = 207;
            SYROTEC . SingleLoopCallBack = new MainProg.DelegateSingleLoop( SINGLELOOPCALLFN ) ; 
            __context__.SourceCodeLine = 209;
            // IP is converted to a .NET string and PORT passed as its ushort value.
            SYROTEC . Initialize ( IP .ToString(), PORT  .Value) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( ); }
        return  __obj__ ; 
    }
    
    /// <summary>
    /// Creates every signal object, registers it under its join index, and then attaches the input
    /// handlers. Handlers are attached only after all arrays exist, because the loops index each
    /// element.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        // Makes the module's host name resolution come from this single socket entry.
        SocketInfo __socketinfo__ = new SocketInfo( 1, this );
        InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
        _SplusNVRAM = new SplusNVRAM( this );
        
        DO_ALL_ON = new Crestron.Logos.SplusObjects.DigitalInput( DO_ALL_ON__DigitalInput__, this );
        m_DigitalInputList.Add( DO_ALL_ON__DigitalInput__, DO_ALL_ON );
        
        DO_ALL_OFF = new Crestron.Logos.SplusObjects.DigitalInput( DO_ALL_OFF__DigitalInput__, this );
        m_DigitalInputList.Add( DO_ALL_OFF__DigitalInput__, DO_ALL_OFF );
        
        IR_LEARN = new Crestron.Logos.SplusObjects.DigitalInput( IR_LEARN__DigitalInput__, this );
        m_DigitalInputList.Add( IR_LEARN__DigitalInput__, IR_LEARN );
        
        IR_SEND = new Crestron.Logos.SplusObjects.DigitalInput( IR_SEND__DigitalInput__, this );
        m_DigitalInputList.Add( IR_SEND__DigitalInput__, IR_SEND );
        
        IR_DELETE = new Crestron.Logos.SplusObjects.DigitalInput( IR_DELETE__DigitalInput__, this );
        m_DigitalInputList.Add( IR_DELETE__DigitalInput__, IR_DELETE );
        
        // The loop writes DO_ON[1] to DO_ON[128] under indices DO_ON__DigitalInput__ + 0 to + 127,
        // which gives 5 to 132.
        DO_ON = new InOutArray<DigitalInput>( 128, this );
        for( uint i = 0; i < 128; i++ )
        {
            // The second argument passes the array's first index along with each element's own
            // index.
            DO_ON[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DO_ON__DigitalInput__ + i, DO_ON__DigitalInput__, this );
            m_DigitalInputList.Add( DO_ON__DigitalInput__ + i, DO_ON[i+1] );
        }
        
        DO_OFF = new InOutArray<DigitalInput>( 128, this );
        for( uint i = 0; i < 128; i++ )
        {
            DO_OFF[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DO_OFF__DigitalInput__ + i, DO_OFF__DigitalInput__, this );
            m_DigitalInputList.Add( DO_OFF__DigitalInput__ + i, DO_OFF[i+1] );
        }
        
        DO_TOGGLE = new InOutArray<DigitalInput>( 128, this );
        for( uint i = 0; i < 128; i++ )
        {
            DO_TOGGLE[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( DO_TOGGLE__DigitalInput__ + i, DO_TOGGLE__DigitalInput__, this );
            m_DigitalInputList.Add( DO_TOGGLE__DigitalInput__ + i, DO_TOGGLE[i+1] );
        }
        
        IR_ID = new Crestron.Logos.SplusObjects.AnalogInput( IR_ID__AnalogSerialInput__, this );
        m_AnalogInputList.Add( IR_ID__AnalogSerialInput__, IR_ID );
        
        IR_TUBE = new Crestron.Logos.SplusObjects.AnalogInput( IR_TUBE__AnalogSerialInput__, this );
        m_AnalogInputList.Add( IR_TUBE__AnalogSerialInput__, IR_TUBE );
        
        AO_VALUE = new InOutArray<AnalogInput>( 32, this );
        for( uint i = 0; i < 32; i++ )
        {
            AO_VALUE[i+1] = new Crestron.Logos.SplusObjects.AnalogInput( AO_VALUE__AnalogSerialInput__ + i, AO_VALUE__AnalogSerialInput__, this );
            m_AnalogInputList.Add( AO_VALUE__AnalogSerialInput__ + i, AO_VALUE[i+1] );
        }
        
        CONNECTED = new Crestron.Logos.SplusObjects.DigitalOutput( CONNECTED__DigitalOutput__, this );
        m_DigitalOutputList.Add( CONNECTED__DigitalOutput__, CONNECTED );
        
        IR_LEARN_OK = new Crestron.Logos.SplusObjects.DigitalOutput( IR_LEARN_OK__DigitalOutput__, this );
        m_DigitalOutputList.Add( IR_LEARN_OK__DigitalOutput__, IR_LEARN_OK );
        
        IR_LEARN_TIMEOUT = new Crestron.Logos.SplusObjects.DigitalOutput( IR_LEARN_TIMEOUT__DigitalOutput__, this );
        m_DigitalOutputList.Add( IR_LEARN_TIMEOUT__DigitalOutput__, IR_LEARN_TIMEOUT );
        
        IR_LEARN_ERROR = new Crestron.Logos.SplusObjects.DigitalOutput( IR_LEARN_ERROR__DigitalOutput__, this );
        m_DigitalOutputList.Add( IR_LEARN_ERROR__DigitalOutput__, IR_LEARN_ERROR );
        
        DI_FB = new InOutArray<DigitalOutput>( 128, this );
        for( uint i = 0; i < 128; i++ )
        {
            // Outputs use the single-index constructor, which gives DI_FB indices 4 to 131, just
            // below DO_FB's start at 132.
            DI_FB[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( DI_FB__DigitalOutput__ + i, this );
            m_DigitalOutputList.Add( DI_FB__DigitalOutput__ + i, DI_FB[i+1] );
        }
        
        DO_FB = new InOutArray<DigitalOutput>( 128, this );
        for( uint i = 0; i < 128; i++ )
        {
            DO_FB[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( DO_FB__DigitalOutput__ + i, this );
            m_DigitalOutputList.Add( DO_FB__DigitalOutput__ + i, DO_FB[i+1] );
        }
        
        IR_MARK_FB = new Crestron.Logos.SplusObjects.AnalogOutput( IR_MARK_FB__AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( IR_MARK_FB__AnalogSerialOutput__, IR_MARK_FB );
        
        AI_FB = new InOutArray<AnalogOutput>( 64, this );
        for( uint i = 0; i < 64; i++ )
        {
            AI_FB[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( AI_FB__AnalogSerialOutput__ + i, this );
            m_AnalogOutputList.Add( AI_FB__AnalogSerialOutput__ + i, AI_FB[i+1] );
        }
        
        AO_FB = new InOutArray<AnalogOutput>( 32, this );
        for( uint i = 0; i < 32; i++ )
        {
            AO_FB[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( AO_FB__AnalogSerialOutput__ + i, this );
            m_AnalogOutputList.Add( AO_FB__AnalogSerialOutput__ + i, AO_FB[i+1] );
        }
        
        // Parameters are registered in their own list, under indices 10 and 11.
        PORT = new UShortParameter( PORT__Parameter__, this );
        m_ParameterList.Add( PORT__Parameter__, PORT );
        
        IP = new StringParameter( IP__Parameter__, this );
        m_ParameterList.Add( IP__Parameter__, IP );
        
        // All 128 elements share one handler instance, which is why the handlers call
        // GetLastModifiedArrayIndex.
        for( uint i = 0; i < 128; i++ )
            DO_ON[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DO_ON_OnPush_2, false ) );
            
        for( uint i = 0; i < 128; i++ )
            DO_OFF[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DO_OFF_OnPush_3, false ) );
            
        for( uint i = 0; i < 128; i++ )
            DO_TOGGLE[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( DO_TOGGLE_OnPush_4, false ) );
            
        for( uint i = 0; i < 32; i++ )
            AO_VALUE[i+1].OnAnalogChange.Add( new InputChangeHandlerWrapper( AO_VALUE_OnChange_5, false ) );
            
        DO_ALL_ON.OnDigitalPush.Add( new InputChangeHandlerWrapper( DO_ALL_ON_OnPush_0, false ) );
        DO_ALL_OFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( DO_ALL_OFF_OnPush_1, false ) );
        IR_LEARN.OnDigitalPush.Add( new InputChangeHandlerWrapper( IR_LEARN_OnPush_6, false ) );
        IR_SEND.OnDigitalPush.Add( new InputChangeHandlerWrapper( IR_SEND_OnPush_7, false ) );
        IR_DELETE.OnDigitalPush.Add( new InputChangeHandlerWrapper( IR_DELETE_OnPush_8, false ) );
        
        // Registers the empty NVRAM structure and exposes it through the base class's NVRAM
        // property.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        NVRAM = _SplusNVRAM;
        
    }
    /// <summary>
    /// Only creates MainProg; its connection starts later, in FunctionMain.
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        SYROTEC  = new MainProg();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding straight to SplusObject.
    /// </summary>
    public UserModuleClass_SYROTEC_CTRL ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) { }
    
    
    /// <summary>
    /// Input, output and parameter indices are numbered separately per signal kind, so the same
    /// number can appear in more than one group.
    /// </summary>
    const uint DO_ALL_ON__DigitalInput__ = 0;
    const uint DO_ALL_OFF__DigitalInput__ = 1;
    const uint IR_LEARN__DigitalInput__ = 2;
    const uint IR_SEND__DigitalInput__ = 3;
    const uint IR_DELETE__DigitalInput__ = 4;
    /// <summary>
    /// Each 128-element array starts where the previous one ends: 5 + 128 = 133 for DO_OFF, and 133
    /// + 128 = 261 for DO_TOGGLE, which ends at 388.
    /// </summary>
    const uint DO_ON__DigitalInput__ = 5;
    const uint DO_OFF__DigitalInput__ = 133;
    const uint DO_TOGGLE__DigitalInput__ = 261;
    const uint IR_ID__AnalogSerialInput__ = 0;
    const uint IR_TUBE__AnalogSerialInput__ = 1;
    /// <summary>
    /// AO_VALUE uses analog input indices 2 to 33, after IR_ID at 0 and IR_TUBE at 1.
    /// </summary>
    const uint AO_VALUE__AnalogSerialInput__ = 2;
    const uint CONNECTED__DigitalOutput__ = 0;
    const uint IR_LEARN_OK__DigitalOutput__ = 1;
    const uint IR_LEARN_TIMEOUT__DigitalOutput__ = 2;
    const uint IR_LEARN_ERROR__DigitalOutput__ = 3;
    /// <summary>
    /// DI_FB covers 4 to 131 and DO_FB covers 132 to 259, after the four single digital outputs at
    /// 0 to 3.
    /// </summary>
    const uint DI_FB__DigitalOutput__ = 4;
    const uint DO_FB__DigitalOutput__ = 132;
    const uint IR_MARK_FB__AnalogSerialOutput__ = 0;
    /// <summary>
    /// AI_FB covers 1 to 64 and AO_FB covers 65 to 96; IR_MARK_FB alone holds 0.
    /// </summary>
    const uint AI_FB__AnalogSerialOutput__ = 1;
    const uint AO_FB__AnalogSerialOutput__ = 65;
    const uint PORT__Parameter__ = 10;
    const uint IP__Parameter__ = 11;
    
    /// <summary>
    /// Returns 1 when obj is null and 0 otherwise.
    /// </summary>
    public int IsNull( object obj ) { return ( obj == null ) ? 1 : 0; }
    
}

}
