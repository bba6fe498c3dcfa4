/*
 * Holds a note's identity, text fields, style, timestamps and page count as a change-notifying
 * object, so bound views refresh when a value changes. Each property setter compares the new value
 * with its backing field and calls Notify only on a real change, so assigning the same value
 * raises no event. UpdateTime stamps the creation and modification times from one clock reading
 * instead of going through the setters.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace WNBaseObject
{
    public class WNBNote : INotifyPropertyChanged
    {
        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name, and does nothing when no handler is
        /// subscribed; callers pass the exact property name so that bindings match it.
        /// </summary>
        protected void Notify(string PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                    new PropertyChangedEventArgs(PropertyName));
            }
        }

        private Guid m_ID;
        public Guid ID
        {
            get { return m_ID; }
            set { 
                if (m_ID != value)
                {
                    m_ID = value;
                    Notify("ID");
                }
            }
        }

        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { 
                // Strings compare by value here, so assigning an equal but separate string raises
                // no event, while going from null to an empty string counts as a change.
                if( m_Name != value )
                {
                    m_Name = value;
                    Notify("Name");
                }
            }
        }

        private string m_KeyWord;
        public string KeyWord
        {
            get { return m_KeyWord; }
            set { 
                if( m_KeyWord != value )
                {
                    m_KeyWord = value;
                    Notify("KeyWord");
                }
            }
        }

        private string m_Description;
        public string Description
        {
            get { return m_Description; }
            set { 
                if( m_Description != value )
                {
                    m_Description = value;
                    Notify("Description");
                }
            }
        }

        private NoteFaceStyle m_Style;
        public NoteFaceStyle Style
        {
            get { return m_Style; }
            set { 
                if( m_Style != value )
                {
                    m_Style = value;
                    Notify("Style");
                }
            }
        }

        private DateTime m_CreateTime;
        public DateTime CreateTime
        {
            get { return m_CreateTime; }
            set { 
                if( m_CreateTime != value )
                {
                    m_CreateTime = value;
                    Notify("CreateTime");
                }
            }
        }

        private DateTime m_ModifyTime;
        public DateTime ModifyTime
        {
            get { return m_ModifyTime; }
            set { 
                if (m_ModifyTime != value)
                {
                    m_ModifyTime = value;
                    Notify("ModifyTime");
                }
            
            }
        }

        private uint m_PageCount;
        public uint PageCount
        {
            get { return m_PageCount; }
            set { 
                if (m_PageCount != value)
                {
                    m_PageCount = value;
                    Notify("PageCount");
                }
            }
        }

        /// <summary>
        /// The flags choose which timestamps to set: with the defaults only ModifyTime changes,
        /// UpdateTime(true) sets both, UpdateTime(true, false) sets only CreateTime, and
        /// UpdateTime(false, false) does nothing.
        /// </summary>
        public void UpdateTime( bool bNewNote = false, bool bTextEdit = true)
        {
            // The clock is read once so that, when both flags are true, CreateTime and ModifyTime
            // receive the identical value.
            DateTime CurrentDT = DateTime.Now;
            if ( bNewNote && ( m_CreateTime != CurrentDT ))
            {
                // Writes the field directly and then notifies, which has the same effect as the
                // CreateTime setter for a changed value.
                m_CreateTime = CurrentDT;
                Notify("CreateTime");
            }

            if (bTextEdit && (m_ModifyTime != CurrentDT))
            {
                m_ModifyTime = CurrentDT;
                Notify("ModifyTime");
            }
        }
    }
}
