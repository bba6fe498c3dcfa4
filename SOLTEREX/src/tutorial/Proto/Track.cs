// Protocol buffer messages of WNTrackPB.proto, generated in the style of the Google.ProtocolBuffers 2.x
// C# generator for the runtime in stubs/Google.ProtocolBuffers.
// WNBPointStatus is converted by name to and from WNBaseObject's, so the C# enum also carries
// WNBaseObject's other spellings of a value.
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using scg = global::System.Collections.Generic;
namespace tutorial {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class Track : pb::GeneratedMessage<Track, Track.Builder> {
    static Track() {
      object.ReferenceEquals(global::tutorial.Proto.WNTrackPB.Descriptor, null);
    }
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static partial class Types {
      public enum WNBPointStatus {
        PS_DOWN = 1,
        PS_MOVE = 2,
        PS_UP = 3,
        wPenDown = PS_DOWN,
        BEGIN_POINT = PS_DOWN,
        BEG = PS_DOWN,
        Start = PS_DOWN,
        PenDown = PS_DOWN,
        ePSDown = PS_DOWN,
        wPenMove = PS_MOVE,
        VALID_POINT = PS_MOVE,
        MOVE = PS_MOVE,
        Move = PS_MOVE,
        PenMove = PS_MOVE,
        ePSMove = PS_MOVE,
        PS_SENTINEL = PS_UP,
        wPenUp = PS_UP,
        END_POINT = PS_UP,
        FINISH = PS_UP,
        End = PS_UP,
        PenUp = PS_UP,
      }
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      public sealed partial class WNBTrackPoint : pb::GeneratedMessage<WNBTrackPoint, WNBTrackPoint.Builder> {
        static WNBTrackPoint() {
          object.ReferenceEquals(global::tutorial.Proto.WNTrackPB.Descriptor, null);
        }
        private bool hasPosX;
        private int posX_ = 0;
        public int PosX { get { return posX_; } }
        private bool hasPosY;
        private int posY_ = 0;
        public int PosY { get { return posY_; } }
        private bool hasPs;
        private global::tutorial.Track.Types.WNBPointStatus ps_ = global::tutorial.Track.Types.WNBPointStatus.PS_DOWN;
        public global::tutorial.Track.Types.WNBPointStatus Ps { get { return ps_; } }
        public override bool IsInitialized {
          get {
            if (!hasPosX) return false;
            if (!hasPosY) return false;
            if (!hasPs) return false;
            return true;
          }
        }
        public override void WriteTo(pb::CodedOutputStream output) {
          if (hasPosX) output.WriteInt32(1, posX_);
          if (hasPosY) output.WriteInt32(2, posY_);
          if (hasPs) output.WriteEnum(3, (int) ps_);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public sealed partial class Builder : pb::GeneratedBuilder<WNBTrackPoint, Builder> {
          public Builder SetPosX(int value) {
            Result.hasPosX = true;
            Result.posX_ = value;
            return this;
          }
          public Builder SetPosY(int value) {
            Result.hasPosY = true;
            Result.posY_ = value;
            return this;
          }
          public Builder SetPs(global::tutorial.Track.Types.WNBPointStatus value) {
            Result.hasPs = true;
            Result.ps_ = value;
            return this;
          }
          public override Builder MergeFrom(pb::CodedInputStream input) {
            WNBTrackPoint result = Result;
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
              switch (tag) {
                case 8: result.hasPosX = true; result.posX_ = input.ReadInt32(); break;
                case 16: result.hasPosY = true; result.posY_ = input.ReadInt32(); break;
                case 24: result.hasPs = true; result.ps_ = (global::tutorial.Track.Types.WNBPointStatus) input.ReadEnum(); break;
                default: input.SkipLastField(); break;
              }
            }
            return this;
          }
        }
      }
    }
    #endregion
    private pbc::PopsicleList<global::tutorial.Track.Types.WNBTrackPoint> wNBTrackPoints_ = new pbc::PopsicleList<global::tutorial.Track.Types.WNBTrackPoint>();
    public scg::IList<global::tutorial.Track.Types.WNBTrackPoint> WNBTrackPointsList { get { return wNBTrackPoints_; } }
    public override bool IsInitialized {
      get {
        foreach (global::tutorial.Track.Types.WNBTrackPoint element in wNBTrackPoints_) if (!element.IsInitialized) return false;
        return true;
      }
    }
    protected override void MakeReadOnly() {
      wNBTrackPoints_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      foreach (global::tutorial.Track.Types.WNBTrackPoint element in wNBTrackPoints_) output.WriteMessage(1, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<Track, Builder> {
      public Builder AddWNBTrackPoints(global::tutorial.Track.Types.WNBTrackPoint.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        Result.wNBTrackPoints_.Add(builderForValue.Build());
        return this;
      }
      public override Builder MergeFrom(pb::CodedInputStream input) {
        Track result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.wNBTrackPoints_.Add(global::tutorial.Track.Types.WNBTrackPoint.ReadMessage(input, null)); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class WNTrackPB : pb::GeneratedMessage<WNTrackPB, WNTrackPB.Builder> {
    static WNTrackPB() {
      object.ReferenceEquals(global::tutorial.Proto.WNTrackPB.Descriptor, null);
    }
    private pbc::PopsicleList<global::tutorial.Track> track_ = new pbc::PopsicleList<global::tutorial.Track>();
    public override bool IsInitialized {
      get {
        foreach (global::tutorial.Track element in track_) if (!element.IsInitialized) return false;
        return true;
      }
    }
    protected override void MakeReadOnly() {
      track_.MakeReadOnly();
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      foreach (global::tutorial.Track element in track_) output.WriteMessage(1, element);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed partial class Builder : pb::GeneratedBuilder<WNTrackPB, Builder> {
      public override Builder MergeFrom(pb::CodedInputStream input) {
        WNTrackPB result = Result;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            case 10: result.track_.Add(global::tutorial.Track.ReadMessage(input, null)); break;
            default: input.SkipLastField(); break;
          }
        }
        return this;
      }
    }
  }

  #endregion
}

#endregion Designer generated code
