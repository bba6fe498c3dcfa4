/*
 * A button standing for one recognition history entry, keyed by a note, page and recognition Guid.
 * A right mouse press builds and opens a context menu with a single localized delete item.
 * Choosing it asks the global file system to delete that recognition by the three Guids. Only when
 * the call returns OK does the button raise a bubbling Delete routed event, so a containing window
 * can drop the entry.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Automation;
using System.Windows.Input;
using WelvaDex;
using WNBaseObject;

namespace WorldNote
{
    public class HistoryUIElement:Button
    {
        private MLG_MAINDLG m_Mlg = new MLG_MAINDLG();
        /// <summary>
        /// The three Guid properties together form the key passed to deleteRecog, so all of them
        /// should be set before the delete item can be used.
        /// </summary>
        public static readonly DependencyProperty NoteIDProperty = DependencyProperty.Register("NoteID", typeof(Guid), typeof(HistoryUIElement));
        public static readonly DependencyProperty PageIDProperty = DependencyProperty.Register("PageID", typeof(Guid), typeof(HistoryUIElement));
        public static readonly DependencyProperty RecogIDProperty = DependencyProperty.Register("RecogID", typeof(Guid), typeof(HistoryUIElement));
        /// <summary>
        /// Bubble routing lets a parent element subscribe once and receive Delete from every entry
        /// inside it.
        /// </summary>
        public static readonly RoutedEvent DeleteEvent = EventManager.RegisterRoutedEvent("Delete", RoutingStrategy.Bubble,
                                                                                          typeof(RoutedEventHandler), typeof(RecogHistoryWnd));
        public event RoutedEventHandler Delete
        {
            add { base.AddHandler(DeleteEvent, value); }
            remove { base.RemoveHandler(DeleteEvent, value); }
        }

        /// <summary>
        /// Exposes the string table whose indexer supplies the menu header text by key.
        /// </summary>
        public MLG_MAINDLG Text
        {
            get { return m_Mlg; }
        }
        
        public Guid NoteID
        {
            get { return (Guid)this.GetValue(NoteIDProperty); }
            set { this.SetValue(NoteIDProperty, value); }
        }

        public Guid PageID
        {
            get { return (Guid)this.GetValue(PageIDProperty); }
            set { this.SetValue(PageIDProperty, value); }
        }

        public Guid RecogID
        {
            get { return (Guid)this.GetValue(RecogIDProperty); }
            set { this.SetValue(RecogIDProperty, value); }
            
        }

        public HistoryUIElement()
        {
            BorderThickness = new Thickness(1);
            Height = 25;
            // Both colours have alpha 255, so the black border and the white background are fully
            // opaque.
            Color borderColor = new Color();
            borderColor.A = 255;
            borderColor.R = 0;
            borderColor.G = 0;
            borderColor.B = 0;
            Color bkColor = new Color();
            bkColor.A = 255;
            bkColor.R = 255;
            bkColor.G = 255;
            bkColor.B = 255;
            
            Background = new SolidColorBrush(bkColor);
            BorderBrush = new SolidColorBrush(borderColor);

            this.MouseRightButtonDown += new MouseButtonEventHandler(HistoryUIElement_MouseRightButtonDown);
        }

        private void AddMenu()
        {
            ContextMenu myContextMenu = new ContextMenu();

            MenuItem itemDelete = new MenuItem();
            itemDelete.Header = Text["ID_DELETE"];
            itemDelete.Click += new RoutedEventHandler(itemDelete_Click);
            myContextMenu.Items.Add(itemDelete);

            // A new menu is built on each right press and opened by setting IsOpen directly,
            // rather than being stored in the ContextMenu property.
            myContextMenu.IsOpen = true;
        }

        private void HistoryUIElement_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            AddMenu();
        }

        private void itemDelete_Click(object sender, RoutedEventArgs e)
        {
            ePBCtrlReturn eResult = ePBCtrlReturn.OK;
            // On any result other than OK nothing further happens: no event is raised and no
            // message is shown.
            eResult = WNSystem.GetSystem().GetGrobalFileSystem().deleteRecog(NoteID,PageID,RecogID);
            if (eResult == ePBCtrlReturn.OK)
            {
                RaiseEvent(new RoutedEventArgs(HistoryUIElement.DeleteEvent));
            }
        }
    }
}
