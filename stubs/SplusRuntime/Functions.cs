// Stand-in for the processor's SIMPL+ runtime: its byte strings and the system functions the
// modules call. A string holds one char a byte (0-255); positions are 1-based; delays count ticks
// of 10 ms.
using System;
using System.Threading;
using Crestron.Logos.SplusObjects;

namespace Crestron.Logos.SplusLibrary
{
    public class CrestronString
    {
        internal string Value = "";
        internal readonly int MaxLength;

        public CrestronString(CrestronStringEncoding encoding, int maxLength, SplusObject owner) => MaxLength = maxLength;

        // A string longer than the declared size is cut to it.
        public void UpdateValue(string value) => Value = value.Length > MaxLength ? value.Substring(0, MaxLength) : value;

        public override string ToString() => Value;
        public override bool Equals(object other) => other is CrestronString s ? s.Value == Value : other as string == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(CrestronString a, string b) => a?.Value == b;
        public static bool operator !=(CrestronString a, string b) => !(a == b);
    }

    public static class Functions
    {
        public static bool TestForTrue(int value) => value != 0;
        public static bool TestForTrue(bool value) => value;
        public static int BoolToInt(bool value) => value ? 1 : 0;
        public static int Not(int value) => value == 0 ? 1 : 0;
        public static int ToLongInteger(int value) => value;
        public static int High(ushort value) => value >> 8;
        public static int Low(ushort value) => value & 0xFF;
        public static string Chr(int code) => ((char)(code & 0xFF)).ToString();
        public static int Length(CrestronString text) => text.Value.Length;
        public static void ClearBuffer(CrestronString text) => text.Value = "";
        public static void Delay(int ticks) => Thread.Sleep(ticks * 10);

        public static int GetLastModifiedArrayIndex(SignalEventArgs args) => (int)(args.Signal.Join - args.Signal.BaseJoin + 1);

        // Position of the first match, or 0.
        public static int Find(string match, CrestronString text) => text.Value.IndexOf(match, StringComparison.Ordinal) + 1;

        public static string Mid(CrestronString text, int start, int count)
        {
            if (start < 1 || start > text.Value.Length || count <= 0)
                return "";
            return text.Value.Substring(start - 1, Math.Min(count, text.Value.Length - start + 1));
        }

        public static int SocketConnectClient(SplusTcpClient client, CrestronString address, ushort port, ushort reconnect) =>
            client.Connect(address.Value, port, reconnect != 0);
        public static int SocketDisconnectClient(SplusTcpClient client) => client.Disconnect();
        public static int SocketSend(SplusTcpClient client, CrestronString data) => client.Send(data.Value);
    }
}
