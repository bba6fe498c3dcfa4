/*
 * Builds the protocol buffer file descriptor from an embedded serialized form when the class is
 * first used. It then publishes the LockInfo message descriptor and its field accessor table in
 * static fields for the generated LockInfo type.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
#region Messages
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public static class LockMyInkPB {
  #region Static variables
  internal static pbd::MessageDescriptor internal__static_LockInfo__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::LockInfo, global::LockInfo.Builder> internal__static_LockInfo__FieldAccessorTable;
  #endregion
  #region Descriptor
  public static pbd::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  private static pbd::FileDescriptor descriptor;

  static LockMyInkPB() {
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
            "ChFMb2NrTXlJbmtQQi5wcm90byIpCghMb2NrSW5mbxIPCgd2ZXJzaW9uGAEgASgFEgwKBGxvY2sYAiAB",
            "KAw="));
    // The assigner is handed to InternalBuildGeneratedFileFrom, which calls it with the built root
    // descriptor, so these static fields are filled only through that call.
    pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
      descriptor = root;
      // LockInfo is read as message type index 0, so this depends on message order within the
      // embedded descriptor.
      internal__static_LockInfo__Descriptor = Descriptor.MessageTypes[0];
      internal__static_LockInfo__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::LockInfo, global::LockInfo.Builder>(internal__static_LockInfo__Descriptor,
              new string[] { "Version", "Lock", });
      return null;
    };
    pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
        new pbd::FileDescriptor[] {
        }, assigner);
  }
  #endregion
  public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
  }
}
#endregion


#pragma warning restore 1591, 0612, 3021
#endregion Designer generated code
