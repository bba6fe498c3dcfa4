// Stand-in for the Google.ProtocolBuffers 2.x runtime: the base classes of the generated messages and
// builders (2.x builder semantics: setters work on the message being built, Build hands it out, and a
// builder used again after Build works on a copy).
using System.IO;

namespace Google.ProtocolBuffers
{
    public interface IMessageLite
    {
        bool IsInitialized { get; }
        void WriteTo(CodedOutputStream output);
        byte[] ToByteArray();
    }

    public abstract class GeneratedMessage<TMessage, TBuilder> : IMessageLite
        where TMessage : GeneratedMessage<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        private static readonly TMessage defaultInstance = new TMessage();

        public static TMessage DefaultInstance { get { return defaultInstance; } }

        /// <summary>False while a required field (here or in a sub-message) is unset.</summary>
        public virtual bool IsInitialized { get { return true; } }

        public abstract void WriteTo(CodedOutputStream output);

        protected internal virtual void MakeReadOnly() { }

        public void WriteTo(Stream output)
        {
            CodedOutputStream coded = CodedOutputStream.CreateInstance(output);
            WriteTo(coded);
            coded.Flush();
        }

        public byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                WriteTo(stream);
                return stream.ToArray();
            }
        }

        public static TMessage ParseFrom(Stream input) { return ParseFrom(CodedInputStream.CreateInstance(input)); }

        public static TMessage ParseFrom(CodedInputStream input)
        {
            TBuilder builder = new TBuilder();
            try
            {
                builder.MergeFrom(input);
            }
            catch (Google.Protobuf.InvalidProtocolBufferException e)
            {
                throw new InvalidProtocolBufferException(e.Message);
            }
            if (!builder.Peek.IsInitialized) throw new InvalidProtocolBufferException("Message missing required fields.");
            return builder.BuildPartial();
        }

        /// <summary>Reads a length-delimited sub-message; a repeated occurrence merges into the one read before.</summary>
        public static TMessage ReadMessage(CodedInputStream input, TMessage existing)
        {
            TBuilder builder = new TBuilder();
            if (existing != null) builder.MergeFrom(CodedInputStream.CreateInstance(existing.ToByteArray()));
            builder.MergeFrom(CodedInputStream.CreateInstance(input.ReadBytes().bytes));
            return builder.BuildPartial();
        }

        internal TMessage Copy()
        {
            TBuilder builder = new TBuilder();
            builder.MergeFrom(CodedInputStream.CreateInstance(ToByteArray()));
            return builder.Peek;
        }
    }

    public abstract class GeneratedBuilder<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>, new()
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        private TMessage result = new TMessage();
        private bool built;

        internal TMessage Peek { get { return result; } }

        /// <summary>The message being built, copied first if it was already handed out by Build.</summary>
        protected TMessage Result
        {
            get
            {
                if (built)
                {
                    result = result.Copy();
                    built = false;
                }
                return result;
            }
        }

        public abstract TBuilder MergeFrom(CodedInputStream input);

        public TBuilder Clear()
        {
            result = new TMessage();
            built = false;
            return (TBuilder)this;
        }

        public TMessage Build()
        {
            if (!result.IsInitialized) throw new UninitializedMessageException();
            return BuildPartial();
        }

        internal TMessage BuildPartial()
        {
            if (!built) result.MakeReadOnly();
            built = true;
            return result;
        }
    }
}
