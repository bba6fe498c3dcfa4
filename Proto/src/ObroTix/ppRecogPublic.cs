/*
 * Stroke collection helpers and an LCID-to-charset table used by the system-recognizer paths. Both
 * collectors scan a WNBTrackPoints stream in which END_POINT entries close strokes, compute each
 * stroke's bounding box, and keep only strokes lying wholly inside the requested frame.
 * CreateInkStrokes writes the kept strokes into a temporary stream and reorders it with ReOrderInk
 * to get line start indices. It then turns each line's points into Microsoft.Ink strokes, one
 * Strokes collection per line, while CreateInkStroke builds a single collection in input order.
 * Every stroke is created on the Ink passed in, so callers can add it to a context whose Strokes
 * came from that same Ink.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Collections.ObjectModel;


using Microsoft.Ink;//微软墨水控件

using WNBaseObject;

namespace ObroTix
{
    using Ink = Microsoft.Ink.Ink;
    public partial class ppRecog
    {
        #region 辅助方法
        /// <summary>
        /// Keeps the strokes fully inside wRect, reorders them into lines, and builds one Strokes
        /// collection per line. Returns true with no lines when no stroke qualifies.
        /// </summary>
        private bool CreateInkStrokes(WNBTrackPoints wPage, WNBRectangle wRect, Ink theInks, out List<Strokes> aLineStrokes)
        {
            // aLineStrokes is assigned before any work, so it is non-null on every return, false
            // included.
            aLineStrokes = new List<Strokes>();
            // Converts the edge-based WNBRectangle to a WPF Rect of position plus size.
            Rect wRectTemp = new Rect(wRect.left, wRect.top, wRect.right - wRect.left, wRect.buttom - wRect.top);
            Rect wRectTemp2 = new Rect();
            ObservableCollection<WNBTrackPoint> wPages = wPage.Points;//墨水数组
            // wTemp collects only the kept strokes with their separators. ReOrderInk later
            // rewrites its points and statuses in place.
            WNBTrackPoints wTemp = new WNBTrackPoints();
            int iCount = wPages.Count;
            int iLineCount = 0;
            Microsoft.Ink.Stroke ss = null;
            System.Drawing.Point[] wTemps = null;
            List<WNBTrackPoint> line = new List<WNBTrackPoint>(); // 每一笔作为一个链表
            // These starting values let the first point of a stroke set both its minimum and its
            // maximum.
            int iXMin = Int32.MaxValue;//当前笔最小X
            int iXMax = Int32.MinValue;//当前笔最大X
            int iYMin = Int32.MaxValue;//当前笔最小Y
            int iYMax = Int32.MinValue;//当前笔最大Y
            for (int i = 0; i < iCount; i++)
            {
                // Each stroke's bounds are accumulated until its END_POINT, then tested; a stroke
                // without a trailing END_POINT is dropped.
                if (wPages[i].ps != WNBPointStatus.END_POINT)
                {
                    line.Add(wPages[i]);
                    if (wPages[i].posX < iXMin)
                    {
                        iXMin = wPages[i].posX;
                    }
                    if (wPages[i].posY < iYMin)
                    {
                        iYMin = wPages[i].posY;
                    }
                    if (wPages[i].posX > iXMax)
                    {
                        iXMax = wPages[i].posX;
                    }
                    if (wPages[i].posY > iYMax)
                    {
                        iYMax = wPages[i].posY;
                    }
                }
                else
                {
                    iLineCount = line.Count;
                    if (iLineCount > 0)
                    {
                        WNBTrackPoint wTem = null;

                        wRectTemp2.X = iXMin;
                        wRectTemp2.Y = iYMin;
                        // Width and height are max minus min, so a single-point stroke gives a
                        // zero-size rect that still passes when the point is inside the frame.
                        wRectTemp2.Width = iXMax - iXMin;
                        wRectTemp2.Height = iYMax - iYMin;
                        // Containment, not intersection: a stroke crossing the frame edge is
                        // excluded entirely.
                        if (wRectTemp.Contains(wRectTemp2))
                        {
                            for (int j = 0; j < iLineCount; j++)
                            {
                                wTem = line[j];
                                wTemp.AddPoint(wTem.posX, wTem.posY, wTem.ps);
                            }
                            // Re-adds the separator so the filtered stream keeps the stroke
                            // boundaries the engine expects.
                            wTemp.AddPoint(-1, -1, WNBPointStatus.END_POINT);
                        }
                    }
                    // The point list and bounds reset after every separator, whether or not the
                    // stroke was kept.
                    line.Clear();
                    //处理最大值与最小值
                    iXMin = Int32.MaxValue;
                    iXMax = Int32.MinValue;
                    iYMin = Int32.MaxValue;
                    iYMax = Int32.MinValue;
                }
            }
            line.Clear();
            if (wTemp.Points.Count > 0)
            {
                List<int> iStartPoints = null;
                // ReOrderInk needs Init to have succeeded. Otherwise it returns INTERNAL_FAIL and
                // this method returns false.
                if (
                    ReOrderInk(wTemp, out iStartPoints)
                    == RecogCnvErr.SUCCESS)
                {
                    // After reordering, wPages refers to the rewritten stream, so the indices in
                    // iStartPoints point into it.
                    wPages = wTemp.Points;
                    aLineStrokes = new List<Strokes>();
                    int iAdd = iStartPoints.Count;
                    int iStart = 0;
                    int iEnd = 0;
                    Strokes aStroke = null;
                    for (int i = 0; i < iAdd; i++)
                    {
                        try
                        {
                            // The collection joins the list before it is filled, so if an
                            // exception occurs the list already holds this partial line.
                            aStroke = theInks.CreateStrokes();
                            aLineStrokes.Add(aStroke);
                            iStart = iStartPoints[i];
                            // The last line extends to the end of the reordered stream; every
                            // other line ends where the next one starts.
                            if (i + 1 == iAdd)
                            {
                                iEnd = wTemp.Points.Count;
                            }
                            else
                            {
                                iEnd = iStartPoints[i + 1];
                            }
                            // A stroke is emitted only when its END_POINT is reached inside the
                            // current line's range.
                            for (int j = iStart; j < iEnd; j++)
                            {
                                if (wPages[j].ps != WNBPointStatus.END_POINT)
                                {
                                    line.Add(wPages[j]);
                                }
                                else
                                {
                                    iLineCount = line.Count;
                                    if (iLineCount > 0)
                                    {
                                        wTemps = new System.Drawing.Point[iLineCount];
                                        for (int k = 0; k < iLineCount; k++)
                                        {
                                            wTemps[k].X = line[k].posX;
                                            wTemps[k].Y = line[k].posY;
                                        }
                                        // The stroke is built on the shared Ink from the raw track
                                        // coordinates, without scaling.
                                        ss = theInks.CreateStroke(wTemps);
                                        aStroke.Add(ss);
                                    }
                                    line.Clear();
                                }
                            }
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Adds every stroke fully inside wRect to theStrokes in its original order, without
        /// reordering or line splitting.
        /// </summary>
        private void CreateInkStroke(WNBTrackPoints wPage, WNBRectangle wRect, Ink theInks, ref Strokes theStrokes)
        {
            // The same edge-to-size conversion and containment test as CreateInkStrokes are used,
            // but kept strokes go straight into theStrokes.
            Rect wRectTemp = new Rect(wRect.left, wRect.top, wRect.right - wRect.left, wRect.buttom - wRect.top);
            Rect wRectTemp2 = new Rect();
            ObservableCollection<WNBTrackPoint> wPages = wPage.Points;//墨水数组
            int iCount = wPages.Count;
            int iLineCount = 0;
            Microsoft.Ink.Stroke ss = null;
            System.Drawing.Point[] wTemps = null;
            List<WNBTrackPoint> line = new List<WNBTrackPoint>(); // 每一笔作为一个链表
            int iXMin = Int32.MaxValue;//当前笔最小X
            int iXMax = Int32.MinValue;//当前笔最大X
            int iYMin = Int32.MaxValue;//当前笔最小Y
            int iYMax = Int32.MinValue;//当前笔最大Y

            for (int i = 0; i < iCount; i++)
            {
                if (wPages[i].ps != WNBPointStatus.END_POINT)
                {
                    line.Add(wPages[i]);
                    if (wPages[i].posX < iXMin)
                    {
                        iXMin = wPages[i].posX;
                    }
                    if (wPages[i].posY < iYMin)
                    {
                        iYMin = wPages[i].posY;
                    }
                    if (wPages[i].posX > iXMax)
                    {
                        iXMax = wPages[i].posX;
                    }
                    if (wPages[i].posY > iYMax)
                    {
                        iYMax = wPages[i].posY;
                    }
                }
                else
                {
                    iLineCount = line.Count;
                    if (iLineCount > 0)
                    {
                        wRectTemp2.X = iXMin;
                        wRectTemp2.Y = iYMin;
                        wRectTemp2.Width = iXMax - iXMin;
                        wRectTemp2.Height = iYMax - iYMin;
                        // Only wholly contained strokes are added. A final stroke without a
                        // trailing END_POINT is never added.
                        if (wRectTemp.Contains(wRectTemp2))
                        {
                            wTemps = new System.Drawing.Point[iLineCount];
                            for (int j = 0; j < iLineCount; j++)
                            {
                                wTemps[j].X = line[j].posX;
                                wTemps[j].Y = line[j].posY;
                            }
                            ss = theInks.CreateStroke(wTemps);
                            theStrokes.Add(ss);
                        }
                        line.Clear();
                    }
                    //处理最大值与最小值
                    iXMin = Int32.MaxValue;
                    iXMax = Int32.MinValue;
                    iYMin = Int32.MaxValue;
                    iYMax = Int32.MinValue;
                }
            }
        }
        #endregion
        #region 语言项相关处理
        /// <summary>
        /// Maps a Windows LCID to a recognition charset. All Chinese locales and any unlisted LCID
        /// return Traditional, so callers cannot tell Chinese from unsupported.
        /// </summary>
        public static EMRecogCharset GetEMRecogCharsetByLCID(int LCID)
        {
            switch (LCID)
            {
                // Several LCIDs share one charset through fall-through case labels. Each group
                // ends in a single return.
                case 0x041A:
                case 0x0483:
                case 0x101A: return EMRecogCharset.Croatian;
                case 0x0405: return EMRecogCharset.Czech;
                case 0x0406: return EMRecogCharset.Danish;
                case 0x0413:
                case 0x0462: return EMRecogCharset.Dutch;
                case 0x040B: return EMRecogCharset.Finnish;
                case 0x040C:
                case 0x0467:
                case 0x080C:
                case 0x0C0C:
                case 0x100C:
                case 0x140C:
                case 0x180C:
                case 0x1C0C:
                case 0x200C:
                case 0x240C:
                case 0x280C:
                case 0x2C0C:
                case 0x300C:
                case 0x340C:
                case 0x380C:
                case 0x3C0C:
                case 0xE40C: return EMRecogCharset.French;
                case 0x0407:
                case 0x0807:
                case 0x0C07:
                case 0x1007:
                case 0x1407: return EMRecogCharset.German;
                case 0x0410:
                case 0x0810: return EMRecogCharset.Italian;
                case 0x0411: return EMRecogCharset.Japan;
                case 0x0412: return EMRecogCharset.Korean;
                case 0x0414:
                case 0x0814: return EMRecogCharset.Norwegian;
                case 0x0415: return EMRecogCharset.Polish;
                case 0x0416: return EMRecogCharset.PortugueseBR;
                case 0x0816: return EMRecogCharset.Portuguese;
                case 0x0418:
                case 0x0818: return EMRecogCharset.Romanian;
                case 0x0419:
                case 0x0819: return EMRecogCharset.Russian;
                case 0x081A:
                case 0x0C1A: return EMRecogCharset.Serbian;
                case 0x040A:
                case 0x080A:
                case 0x0C0A:
                case 0x100A:
                case 0x140A:
                case 0x180A:
                case 0x1C0A:
                case 0x200A:
                case 0x240A:
                case 0x280A:
                case 0x2C0A:
                case 0x300A:
                case 0x340A:
                case 0x380A:
                case 0x3C0A:
                case 0x400A:
                case 0x440A:
                case 0x480A:
                case 0x4C0A:
                case 0x500A:
                case 0x540A:
                case 0x580A: return EMRecogCharset.Spanish;
                case 0x041D:
                case 0x081D: return EMRecogCharset.Swedish;
                case 0x0404:
                case 0x0804:
                case 0x0C04:
                case 0x1004:
                // The listed Chinese LCIDs return the same value as the default case, so removing
                // them would not change the mapping.
                case 0x1404: return EMRecogCharset.Traditional;
                default: return EMRecogCharset.Traditional;
            }
        }

        #endregion
    }
}
