/*
 * Builds the protocol buffer file descriptor for the Sticker message once, in the static
 * constructor, from embedded serialized bytes linked to the BaseStruct.Base descriptor. An
 * assigner callback stores the result, takes its first message type and builds a field accessor
 * table typed to the global Sticker message and its Builder.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Proto {
  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Sticker {
  
    internal static pbd::MessageDescriptor internal__static_Sticker__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Sticker, global::Sticker.Builder> internal__static_Sticker__FieldAccessorTable;

    #region Extension registration
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Static constructor
    static Sticker() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "Cg1TdGlja2VyLnByb3RvGgpCYXNlLnByb3RvIocBCgdTdGlja2VyEh4KBHJl" + 
          "Y3QYASABKAsyEC5CYXNlU3RydWN0LlJlY3QSEgoKaWRlbnRpZmllchgCIAEo" + 
          "CRIOCgZkZWdyZWUYAyABKAISDQoFb3JkZXIYBCABKAUSFAoMc3RpY2tlckdy" + 
          "b3VwGAUgASgJEhMKC3N0aWNrZXJOYW1lGAYgASgJ");
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        // Index 0 relies on Sticker being the first message type in the descriptor.
        internal__static_Sticker__Descriptor = Descriptor.MessageTypes[0];
        // Accessors are paired with descriptor fields by position, so these six names must keep
        // the declared field order.
        internal__static_Sticker__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Sticker, global::Sticker.Builder>(
            internal__static_Sticker__Descriptor,
            new string[] { "Rect", "Identifier", "Degree", "Order", "StickerGroup", "StickerName", });
        return null;
      };
      // Reading Base.Descriptor runs that class's static initialization first, so the dependency
      // exists before linking.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
            global::BaseStruct.Base.Descriptor, 
          }, assigner);
    }
    #endregion
    #region Extensions
    #endregion

    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// First access triggers the static constructor, so the assigner has set this before it is
    /// returned.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
  }
  #endregion
  
}

#endregion Designer generated code
