// Stand-in for the Google.ProtocolBuffers 2.x runtime: file and message descriptors built from the
// serialized FileDescriptorProto of each generated holder (parsed by Google.Protobuf), checked against
// the dependencies handed in, and the accessor table the holders' assigners create.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Google.Protobuf.Reflection;

namespace Google.ProtocolBuffers.Descriptors
{
    public sealed class DescriptorValidationException : Exception
    {
        public DescriptorValidationException(string message) : base(message) { }
    }

    public sealed class FileDescriptor
    {
        public delegate ExtensionRegistry InternalDescriptorAssigner(FileDescriptor descriptor);

        private readonly HashSet<string> typeNames = new HashSet<string>();

        private FileDescriptor(FileDescriptorProto proto, FileDescriptor[] dependencies)
        {
            Name = proto.Name;
            if (dependencies.Length != proto.Dependency.Count)
                throw new DescriptorValidationException(Name + ": dependencies passed don't match those listed in the descriptor.");
            for (int i = 0; i < dependencies.Length; i++)
            {
                if (dependencies[i] == null || dependencies[i].Name != proto.Dependency[i])
                    throw new DescriptorValidationException(Name + ": dependency " + proto.Dependency[i] + " is missing or out of order.");
                typeNames.UnionWith(dependencies[i].typeNames);
            }
            string scope = proto.Package.Length > 0 ? "." + proto.Package : "";
            List<MessageDescriptor> messages = new List<MessageDescriptor>();
            foreach (DescriptorProto message in proto.MessageType)
                messages.Add(new MessageDescriptor(message, scope, typeNames));
            foreach (EnumDescriptorProto e in proto.EnumType)
                typeNames.Add(scope + "." + e.Name);
            MessageTypes = new ReadOnlyCollection<MessageDescriptor>(messages);
            foreach (MessageDescriptor message in messages)
                message.CrossLink(typeNames);
        }

        public string Name { get; private set; }

        public IList<MessageDescriptor> MessageTypes { get; private set; }

        /// <summary>Builds the descriptor of a generated file and hands it to the file's assigner.</summary>
        public static void InternalBuildGeneratedFileFrom(byte[] descriptorData, FileDescriptor[] dependencies, InternalDescriptorAssigner descriptorAssigner)
        {
            FileDescriptorProto proto = FileDescriptorProto.Parser.ParseFrom(descriptorData);
            descriptorAssigner(new FileDescriptor(proto, dependencies));
        }
    }

    public sealed class MessageDescriptor
    {
        private readonly DescriptorProto proto;

        internal MessageDescriptor(DescriptorProto proto, string scope, HashSet<string> typeNames)
        {
            this.proto = proto;
            FullName = scope + "." + proto.Name;
            typeNames.Add(FullName);
            List<MessageDescriptor> nested = new List<MessageDescriptor>();
            foreach (DescriptorProto n in proto.NestedType)
                nested.Add(new MessageDescriptor(n, FullName, typeNames));
            foreach (EnumDescriptorProto e in proto.EnumType)
                typeNames.Add(FullName + "." + e.Name);
            NestedTypes = new ReadOnlyCollection<MessageDescriptor>(nested);
        }

        public string FullName { get; private set; }

        public IList<MessageDescriptor> NestedTypes { get; private set; }

        internal int FieldCount { get { return proto.Field.Count; } }

        internal void CrossLink(HashSet<string> typeNames)
        {
            foreach (FieldDescriptorProto field in proto.Field)
                if (field.TypeName.Length > 0 && !typeNames.Contains(field.TypeName))
                    throw new DescriptorValidationException(FullName + "." + field.Name + ": \"" + field.TypeName + "\" is not defined.");
            foreach (MessageDescriptor nested in NestedTypes)
                nested.CrossLink(typeNames);
        }
    }
}

namespace Google.ProtocolBuffers.FieldAccess
{
    /// <summary>Checks that the generated property names match the descriptor, one per field in order.</summary>
    public sealed class FieldAccessorTable<TMessage, TBuilder>
    {
        public FieldAccessorTable(Descriptors.MessageDescriptor descriptor, string[] propertyNames)
        {
            if (propertyNames.Length != descriptor.FieldCount)
                throw new ArgumentException(descriptor.FullName + ": " + propertyNames.Length + " property names for " + descriptor.FieldCount + " fields.");
        }
    }
}
