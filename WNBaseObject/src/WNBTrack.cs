using System;
using System.Collections.ObjectModel;

namespace WNBaseObject
{
    public class WNBTrackPoint
    {
        public int posX;
        public int posY;
        public WNBPointStatus ps;
    }

    /// <summary>
    /// The points of one track, in writing order. A stroke is its down point, its move points
    /// and an up point at (-1,-1); the last up point of a track is (-1,0).
    /// </summary>
    public class WNBTrackPoints
    {
        public ObservableCollection<WNBTrackPoint> Points { get; set; }
        public Guid BelongPageID { get; set; }

        public WNBTrackPoints()
        {
            Points = new ObservableCollection<WNBTrackPoint>();
        }

        public void AddPoint(int x, int y, WNBPointStatus ps)
        {
            WNBTrackPoint point = new WNBTrackPoint();
            point.posX = x;
            point.posY = y;
            point.ps = ps;
            Points.Add(point);
        }
    }

    public class WNBTrackBase
    {
        public Guid ID { get; set; }
        public Guid BelongPageID { get; set; }
    }

    public class WNBTrack : WNBTrackBase
    {
        public WNBTrackPoints points { get; set; }

        public WNBTrack()
        {
            points = new WNBTrackPoints();
        }
    }

    public class WNBTracksInfo
    {
        public ObservableCollection<WNBTrackBase> Tracks { get; set; }

        public WNBTracksInfo()
        {
            Tracks = new ObservableCollection<WNBTrackBase>();
        }
    }
}
