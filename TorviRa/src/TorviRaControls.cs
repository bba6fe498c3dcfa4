using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelvaDex;

namespace TorviRa
{
    /// <summary>
    /// The page thumbnail list; it keeps ListView's behaviour.
    /// </summary>
    public class ListViewEx : ListView
    {
    }

    /// <summary>
    /// Page-view toolbar, one of the senders the page list takes edit messages from.
    /// </summary>
    public class WNAPage_ToolBar : UserControl
    {
    }

    /// <summary>
    /// Right-click menu of one selected note: the edit commands WNAMG_Client binds, and the note's
    /// properties.
    /// </summary>
    public class WNAMG_NotesContextMenuForOne : ContextMenu
    {
        public WNAMG_NotesContextMenuForOne()
        {
            Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
            Items.Add(new MenuItem { Command = ApplicationCommands.Delete });
            MenuItem property = new MenuItem { Header = ApplicationCommands.Properties.Text };
            property.Click += delegate
            {
                WNSystem sys = WNSystem.GetSystem();
                if (sys != null && sys.GetCommand() != null && sys.GetGrobalFileSystem() != null && sys.GetGrobalFileSystem().SelectedNote != null)
                    sys.GetCommand().RunSetNotePropty(sys.GetGrobalFileSystem().SelectedNote);
            };
            Items.Add(property);
        }
    }

    /// <summary>
    /// Right-click menu of several selected notes: the edit commands WNAMG_Client binds.
    /// </summary>
    public class WNAMG_NotesContextMenuForMuti : ContextMenu
    {
        public WNAMG_NotesContextMenuForMuti()
        {
            Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
            Items.Add(new MenuItem { Command = ApplicationCommands.Delete });
        }
    }

    /// <summary>
    /// Right-click menu of the selected pages: the edit commands WNAPage_ClientL binds.
    /// </summary>
    public class WNAPages_ContextMenu : ContextMenu
    {
        public WNAPages_ContextMenu()
        {
            Items.Add(new MenuItem { Command = ApplicationCommands.Cut });
            Items.Add(new MenuItem { Command = ApplicationCommands.Copy });
            Items.Add(new MenuItem { Command = ApplicationCommands.Paste });
            Items.Add(new MenuItem { Command = ApplicationCommands.Delete });
        }
    }
}
