/*
 * Builds a protocol buffers file descriptor from an embedded serialized copy, then caches the
 * message descriptors and reflection accessor tables for Track, its nested WNBTrackPoint and
 * WNTrackPB. The static constructor decodes the Base64 text and passes the bytes to
 * InternalBuildGeneratedFileFrom with no dependency files. That call hands the parsed root to the
 * assigner, which fills the static fields in a fixed order. Reading any static member of the class
 * runs the constructor first, so callers see the filled fields.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace tutorial.Proto {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static class WNTrackPB {
    #region Static variables
    /// <summary>
    /// Each descriptor and accessor-table pair is set only inside the assigner below, never
    /// elsewhere in this class.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_tutorial_Track__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Track, global::tutorial.Track.Builder> internal__static_tutorial_Track__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_Track_WNBTrackPoint__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.Track.Types.WNBTrackPoint, global::tutorial.Track.Types.WNBTrackPoint.Builder> internal__static_tutorial_Track_WNBTrackPoint__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_tutorial_WNTrackPB__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::tutorial.WNTrackPB, global::tutorial.WNTrackPB.Builder> internal__static_tutorial_WNTrackPB__FieldAccessorTable;
    #endregion
    #region Extension registration
    /// <summary>
    /// The body is empty, so the registry passed in is left unchanged.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbd::FileDescriptor descriptor;
    
    static WNTrackPB() {
      // The pieces are joined before decoding because Base64 is only valid as one continuous
      // string.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat("Cg9XTlRyYWNrUEIucHJvdG8SCHR1dG9yaWFsItcBCgVUcmFjaxI1Cg5XTkJUcmFja1Bv",
            "aW50cxgBIAMoCzIdLnR1dG9yaWFsLlRyYWNrLldOQlRyYWNrUG9pbnQaYAoNV05C",
            "VHJhY2tQb2ludBIMCgRwb3NYGAEgAigFEgwKBHBvc1kYAiACKAUSMwoCcHMYAyAC",
            "KA4yHi50dXRvcmlhbC5UcmFjay5XTkJQb2ludFN0YXR1czoHUFNfRE9XTiI1Cg5X",
            "TkJQb2ludFN0YXR1cxILCgdQU19ET1dOEAESCwoHUFNfTU9WRRACEgkKBVBTX1VQ",
            "EAMiKwoJV05UcmFja1BCEh4KBXRyYWNrGAEgAygLMg8udHV0b3JpYWwuVHJhY2tC",
            "JgoUY29tLmV4YW1wbGUudHV0b3JpYWxCDldOUGFnZVBCUHJvdG9z"));
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        // This must come first, because the following lines read it back through the Descriptor
        // property.
        descriptor = root;
        // Index 0 is bound to Track and index 1 to WNTrackPB, so these indexes must match the
        // message order in the embedded data.
        internal__static_tutorial_Track__Descriptor = Descriptor.MessageTypes[0];
        internal__static_tutorial_Track__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Track, global::tutorial.Track.Builder>(internal__static_tutorial_Track__Descriptor,
                new string[] { "WNBTrackPoints", });
        internal__static_tutorial_Track_WNBTrackPoint__Descriptor = internal__static_tutorial_Track__Descriptor.NestedTypes[0];
        internal__static_tutorial_Track_WNBTrackPoint__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.Track.Types.WNBTrackPoint, global::tutorial.Track.Types.WNBTrackPoint.Builder>(internal__static_tutorial_Track_WNBTrackPoint__Descriptor,
                new string[] { "PosX", "PosY", "Ps", });
        internal__static_tutorial_WNTrackPB__Descriptor = Descriptor.MessageTypes[1];
        internal__static_tutorial_WNTrackPB__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::tutorial.WNTrackPB, global::tutorial.WNTrackPB.Builder>(internal__static_tutorial_WNTrackPB__Descriptor,
                new string[] { "Track", });
        // Returning null tells the builder that no extension registry is needed.
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
  }
}

#endregion Designer generated code
