/*
 * Builds and holds the protocol buffer descriptors for the RecogHistory message and its nested
 * TextResult type, once, when the class is first used. The static constructor decodes a serialized
 * file descriptor from Base64 and hands it to the library, together with the descriptors of the
 * Base and Ink files it depends on. A callback then stores the root descriptor, the two message
 * descriptors and their field accessor tables in static fields, which stay null until it runs.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;

namespace Proto
{
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class Recog
  {
    #region Static variables
    /// <summary>
    /// The file's first message type, assigned only inside the descriptor callback.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_RecogHistory__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Proto.RecogHistory, global::Proto.RecogHistory.Builder> internal__static_RecogHistory__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_RecogHistory_TextResult__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Proto.RecogHistory.Types.TextResult, global::Proto.RecogHistory.Types.TextResult.Builder> internal__static_RecogHistory_TextResult__FieldAccessorTable;
    #endregion
    #region Extensions
    /// <summary>
    /// No extensions are declared, so this adds nothing to the registry.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Static variables
    private static pbd::FileDescriptor descriptor;
    
    /// <summary>
    /// Reading this from outside first runs the static constructor, so it returns the built
    /// descriptor.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    #endregion
    #region Descriptor construction
    static Recog() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CgtSZWNvZy5wcm90bxoKQmFzZS5wcm90bxoJSW5rLnByb3RvIpICCgxSZWNvZ0",
            "hpc3RvcnkSEgoKaWRlbnRpZmllchgBIAEoCRIUCgxtb2RpZmllZFRpbWUYBiAB",
            "KAESFAoMcmVzdWx0U3RyaW5nGAIgASgJEjQKEnJlY29nbml0aW9uUmVzdWx0cx",
            "gEIAMoCzIYLlJlY29nSGlzdG9yeS5UZXh0UmVzdWx0EiIKCGNsaXBSZWN0GAUg",
            "ASgLMhAuQmFzZVN0cnVjdC5SZWN0EhAKCGxhbmd1YWdlGAcgASgFEhUKDWlua0",
            "lkZW50aWZpZXIYCCABKAkaPwoKVGV4dFJlc3VsdBIeCgRyZWN0GAEgASgLMhAu",
            "QmFzZVN0cnVjdC5SZWN0EhEKCWNhbmRpZGF0ZRgCIAEoCQ=="));
      // The library calls this after building the file; types are picked by position, so
      // RecogHistory is message 0 and TextResult is its nested type 0.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_RecogHistory__Descriptor = Descriptor.MessageTypes[0];
        // Property names are paired with descriptor fields by position, so this list must keep the
        // descriptor's field order.
        internal__static_RecogHistory__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Proto.RecogHistory, global::Proto.RecogHistory.Builder>(internal__static_RecogHistory__Descriptor,
                new string[] { "Identifier", "ModifiedTime", "ResultString", "RecognitionResults", "ClipRect", "Language", "InkIdentifier", });
        internal__static_RecogHistory_TextResult__Descriptor = internal__static_RecogHistory__Descriptor.NestedTypes[0];
        internal__static_RecogHistory_TextResult__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Proto.RecogHistory.Types.TextResult, global::Proto.RecogHistory.Types.TextResult.Builder>(internal__static_RecogHistory_TextResult__Descriptor,
                new string[] { "Rect", "Candidate", });
        // Returning null tells the library no extension registry is needed.
        return null;
      };
      // Reading the dependency descriptors runs their own static constructors, so Base and Ink are
      // built before this file.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::BaseStruct.Base.Descriptor, 
          global::Proto.Ink.Descriptor, 
          }, assigner);
    }
    #endregion
  }
}
