// Stand-in for the Google.ProtocolBuffers 2.x runtime (not served by any registry here): the members
// the generated code and its callers use, with the wire format handed on to Google.Protobuf.
using System;
using System.Collections.ObjectModel;

namespace Google.ProtocolBuffers
{
    /// <summary>An immutable run of bytes (bytes fields).</summary>
    public sealed class ByteString
    {
        public static readonly ByteString Empty = new ByteString(new byte[0]);
        internal readonly byte[] bytes;

        private ByteString(byte[] bytes) { this.bytes = bytes; }

        internal static ByteString Attach(byte[] bytes) { return new ByteString(bytes); }

        public static ByteString CopyFrom(params byte[] bytes) { return new ByteString((byte[])bytes.Clone()); }

        public int Length { get { return bytes.Length; } }

        public byte[] ToByteArray() { return (byte[])bytes.Clone(); }
    }

    public sealed class ExtensionRegistry
    {
    }

    public static class ThrowHelper
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }

    public class InvalidProtocolBufferException : System.IO.IOException
    {
        public InvalidProtocolBufferException(string message) : base(message) { }
    }

    public sealed class UninitializedMessageException : Exception
    {
        public UninitializedMessageException() : base("Message missing required fields.") { }
    }
}

namespace Google.ProtocolBuffers.Collections
{
    /// <summary>A list that can be frozen once its message is built.</summary>
    public sealed class PopsicleList<T> : Collection<T>
    {
        private bool readOnly;

        public void MakeReadOnly() { readOnly = true; }

        private void Check() { if (readOnly) throw new NotSupportedException("List is read-only"); }
        protected override void InsertItem(int index, T item) { Check(); base.InsertItem(index, item); }
        protected override void SetItem(int index, T item) { Check(); base.SetItem(index, item); }
        protected override void RemoveItem(int index) { Check(); base.RemoveItem(index); }
        protected override void ClearItems() { Check(); base.ClearItems(); }
    }
}
