// Stand-in for the Google.ProtocolBuffers 2.x runtime: CodedInputStream/CodedOutputStream in the 2.x
// shape, reading and writing the protobuf wire format through Google.Protobuf's coded streams.
using System.IO;
using GP = Google.Protobuf;

namespace Google.ProtocolBuffers
{
    public sealed class CodedInputStream
    {
        private readonly Stream stream;
        private readonly byte[] buffer;
        private int sizeLimit = 64 << 20;
        private GP.CodedInputStream input;

        private CodedInputStream(Stream stream, byte[] buffer) { this.stream = stream; this.buffer = buffer; }

        public static CodedInputStream CreateInstance(Stream input) { return new CodedInputStream(input, null); }

        public static CodedInputStream CreateInstance(byte[] buffer) { return new CodedInputStream(null, buffer); }

        /// <summary>Sets the most bytes a stream may yield; returns the previous limit. Set it before reading.</summary>
        public int SetSizeLimit(int limit)
        {
            int old = sizeLimit;
            sizeLimit = limit;
            return old;
        }

        private GP.CodedInputStream In
        {
            get
            {
                if (input == null)
                    input = buffer != null ? new GP.CodedInputStream(buffer) : GP.CodedInputStream.CreateWithLimits(stream, sizeLimit, 64);
                return input;
            }
        }

        /// <summary>The next field's tag, or 0 at the end of the input.</summary>
        public uint ReadTag() { return In.ReadTag(); }
        public int ReadInt32() { return In.ReadInt32(); }
        public int ReadEnum() { return In.ReadEnum(); }
        public double ReadDouble() { return In.ReadDouble(); }
        public float ReadFloat() { return In.ReadFloat(); }
        public string ReadString() { return In.ReadString(); }
        public ByteString ReadBytes() { return ByteString.Attach(In.ReadBytes().ToByteArray()); }
        public void SkipLastField() { In.SkipLastField(); }
    }

    public sealed class CodedOutputStream
    {
        private readonly GP.CodedOutputStream output;

        private CodedOutputStream(Stream stream) { output = new GP.CodedOutputStream(stream, true); }

        public static CodedOutputStream CreateInstance(Stream output) { return new CodedOutputStream(output); }

        public void Flush() { output.Flush(); }

        private void Tag(int field, GP.WireFormat.WireType type) { output.WriteTag(field, type); }

        public void WriteInt32(int field, int value) { Tag(field, GP.WireFormat.WireType.Varint); output.WriteInt32(value); }
        public void WriteEnum(int field, int value) { Tag(field, GP.WireFormat.WireType.Varint); output.WriteEnum(value); }
        public void WriteDouble(int field, double value) { Tag(field, GP.WireFormat.WireType.Fixed64); output.WriteDouble(value); }
        public void WriteFloat(int field, float value) { Tag(field, GP.WireFormat.WireType.Fixed32); output.WriteFloat(value); }
        public void WriteString(int field, string value) { Tag(field, GP.WireFormat.WireType.LengthDelimited); output.WriteString(value); }
        public void WriteBytes(int field, ByteString value) { WriteRaw(field, value.bytes); }
        public void WriteMessage(int field, IMessageLite value) { WriteRaw(field, value.ToByteArray()); }

        private void WriteRaw(int field, byte[] bytes)
        {
            Tag(field, GP.WireFormat.WireType.LengthDelimited);
            output.WriteBytes(GP.UnsafeByteOperations.UnsafeWrap(bytes));
        }
    }
}
