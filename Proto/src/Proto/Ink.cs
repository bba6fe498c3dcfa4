/*
 * Builds the protocol buffer file descriptor for the Ink message once, in the static constructor,
 * from embedded serialized descriptor bytes that depend on the BaseStruct.Base descriptor. An
 * assigner delegate stores the parsed root, picks out the Ink message descriptor and builds the
 * field accessor table that the Ink message and builder use.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Proto {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Ink {
    #region Static variables
    internal static pbd::MessageDescriptor internal__static_Ink__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Ink, global::Ink.Builder> internal__static_Ink__FieldAccessorTable;
    #endregion
    #region Extensions
    /// <summary>
    /// No extensions are declared, so the registry is left unchanged.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Static constructor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;
    
    static Ink() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "CglJbmsucHJvdG8aCkJhc2UucHJvdG8i4QEKA0luaxIeCgRyZWN0GAEgASgLMhA" +
          "uQmFzZVN0cnVjdC5SZWN0EhIKCmlkZW50aWZpZXIYAiABKAkSDgoGZGVncmVlGA" +
          "MgASgCEg0KBW9yZGVyGAQgASgFEhUKDXJhd1BvaW50Qnl0ZXMYBSABKAwSEQoJb" +
          "GluZVdpZHRoGAYgASgFEiQKCWxpbmVDb2xvchgHIAEoCzIRLkJhc2VTdHJ1Y3QuQ2" +
          "9sb3ISIQoHcmF3U2l6ZRgIIAEoCzIQLkJhc2VTdHJ1Y3QuU2l6ZRIUCgxtb2RpZmllZ" +
          "FRpbWUYCSABKAE=");
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        // Index 0 assumes Ink is the first message type in the file.
        internal__static_Ink__Descriptor = Descriptor.MessageTypes[0];
        // The property names must follow the descriptor's field order, because accessors are
        // matched to fields by position.
        internal__static_Ink__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Ink, global::Ink.Builder>(internal__static_Ink__Descriptor,
                new string[] { "Rect", "Identifier", "Degree", "Order", "RawPointBytes", "LineWidth", "LineColor", "RawSize", "ModifiedTime", });
        // Returning null means no extension registry is needed to reparse options.
        return null;
      };
      // Reading BaseStruct.Base.Descriptor forces that dependency to be built before this file is
      // resolved.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          	global::BaseStruct.Base.Descriptor, 
          }, assigner);
    }
    #endregion
  }
}

#endregion Designer generated code
