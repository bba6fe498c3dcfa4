/*
 * Describes one page that belongs to a note, with change notification for its UI-facing flags and
 * helpers that build its image file paths. Each GetDefault method joins a base path with the
 * owning note's ID, the page's ID and a fixed file name. The base path is either the current
 * database path or the current temporary database path from the global storage object. Both IDs
 * should be set before any of these methods is called.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace WNBaseObject
{
    public class WNBPageBase : INotifyPropertyChanged
    {
        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new PropertyChangedEventArgs(PropertyName));
            }
        }

        /// <summary>
        /// These two IDs raise no change notification, and they are what the path helpers build on.
        /// </summary>
        public System.Guid BelongNoteID { get; set; }
        public System.Guid ID { get; set; }

        private bool m_bCut;
        public bool Cutable 
        {
            get { return m_bCut; }
            set
            {
                if( m_bCut != value )
                {
                    m_bCut = value;
                    Notify("Cutable");
                }
            }
        }

        /// <summary>
        /// No separator is added after the base path, so for note ID N and page ID P the result is
        /// base path + N + "\" + P + "\Page.png"; bIsTempPath changes only the base path.
        /// </summary>
        public string GetDefaultFileName( bool bIsTempPath = false )
        {
            if (!bIsTempPath)
            {
                return XGlobalStorage.GetGlobalX().CurrentDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\Page.png";
            }
            else
            {
                return XGlobalStorage.GetGlobalX().CurrentTempDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\Page.png";
            }
        }

        public string GetDefaultThumbFileName(bool bIsTempPath = false)
        {
            if (!bIsTempPath)
            {
                return XGlobalStorage.GetGlobalX().CurrentDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\PageThumb.png";
            }
            else
            {
                return XGlobalStorage.GetGlobalX().CurrentTempDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\PageThumb.png";
            }

        }

        public string GetDefaultResizeFileName(bool bIsTempPath = false)
        {
            if (!bIsTempPath)
            {
                return XGlobalStorage.GetGlobalX().CurrentDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\PageHalf.png";
            }
            else
            {
                return XGlobalStorage.GetGlobalX().CurrentTempDBPath + this.BelongNoteID.ToString() + "\\" + this.ID.ToString() + "\\PageHalf.png";
            }
        }

        /// <summary>
        /// These are plain stored paths that the GetDefault methods neither read nor fill in, so
        /// they can differ from the default names.
        /// </summary>
        public string PageFile { get; set; }
        public string PageThumbFile { get; set; }
        public string PageResizeFile { get; set; }

        private bool m_bShowDragLine = false;
        public bool ShowDragLine 
        {
            get { return m_bShowDragLine; }
            // Unlike Cutable, this setter notifies on every assignment, even when the value is
            // unchanged.
            set
            {
                m_bShowDragLine = value;
                Notify("ShowDragLine");
            }
         }
    }
}
