// Replacement of the VISA.NET shared-components assembly Ivi.Visa, which no registry here serves:
// only the members that TeKScopedll4_8 calls, talking to the stand-in oscilloscope in
// StandInScope.cs instead of a real instrument.
namespace Ivi.Visa
{
    using System;

    /// <summary>
    /// Kinds of hardware interface a VISA resource name can start with.
    /// </summary>
    public enum HardwareInterfaceType
    {
        Custom,
        Gpib,
        Serial,
        Tcp,
        Usb
    }

    public interface IMessageBasedSession
    {
        HardwareInterfaceType HardwareInterfaceType { get; }
        IMessageBasedFormattedIO FormattedIO { get; }
        IMessageBasedRawIO RawIO { get; }
        /// <summary>
        /// Device clear: drops the replies that are still pending.
        /// </summary>
        void Clear();
    }

    public interface IMessageBasedFormattedIO
    {
        void WriteLine(string line);
        string ReadString();
    }

    public interface IMessageBasedRawIO
    {
        string ReadString();
    }

    public static class GlobalResourceManager
    {
        /// <summary>
        /// Opens a session on the instrument attached under the resource name; the interface
        /// type comes from the name's prefix.
        /// </summary>
        public static IMessageBasedSession Open(string resourceName)
        {
            StandInScope scope;
            if (!StandInScope.Attached.TryGetValue(resourceName, out scope))
            {
                throw new ArgumentException($"Resource {resourceName} is not present.");
            }
            return new MessageBasedSession(scope, InterfaceOf(resourceName.ToUpperInvariant()));
        }

        static HardwareInterfaceType InterfaceOf(string name)
        {
            return name.StartsWith("USB") ? HardwareInterfaceType.Usb
                : name.StartsWith("GPIB") ? HardwareInterfaceType.Gpib
                : name.StartsWith("TCPIP") ? HardwareInterfaceType.Tcp
                : name.StartsWith("ASRL") ? HardwareInterfaceType.Serial
                : HardwareInterfaceType.Custom;
        }
    }

    /// <summary>
    /// One session on a stand-in instrument; it serves as its own formatted and raw I/O.
    /// </summary>
    class MessageBasedSession : IMessageBasedSession, IMessageBasedFormattedIO, IMessageBasedRawIO
    {
        readonly StandInScope scope;

        public MessageBasedSession(StandInScope scope, HardwareInterfaceType type)
        {
            this.scope = scope;
            HardwareInterfaceType = type;
        }

        public HardwareInterfaceType HardwareInterfaceType { get; }
        public IMessageBasedFormattedIO FormattedIO => this;
        public IMessageBasedRawIO RawIO => this;

        public void Clear()
        {
            scope.Replies.Clear();
        }

        public void WriteLine(string line)
        {
            scope.Write(line);
        }

        /// <summary>
        /// Returns the oldest pending reply; with none pending the read times out.
        /// </summary>
        public string ReadString()
        {
            if (scope.Replies.Count == 0)
            {
                throw new TimeoutException("VISA read timed out: no reply is pending.");
            }
            return scope.Replies.Dequeue();
        }
    }
}
