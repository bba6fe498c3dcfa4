/*
 * Shows a one-line status message whose text follows the current input mode. The four localized
 * strings are fetched once in the constructor through the MLG_CALNOZO indexer, so a later change
 * in the string table does not reach them. ChangeMsg then swaps the displayed text according to
 * the message type.
 */
using System.Windows;
using System.Windows.Controls;

namespace CalnoZo
{
    public partial class WNInkMsgRow : UserControl
    {
        #region Private Value
        string m_SizeChange;
        string m_MyInkWrite;
        string m_MouseWrite;
        string m_Clear;

        private MLG_CALNOZO m_Mlg = new MLG_CALNOZO();
        #endregion
        #region Public Value
        public MLG_CALNOZO Text
        {
            get { return m_Mlg; }
        }
        #endregion
        #region Function
       
        public WNInkMsgRow()
        {
            InitializeComponent();
            
            // Keys must match strID member names exactly, including their spelling, or the lookup
            // falls back to id 0.
            m_SizeChange = Text["ID_MSG_SIZE_CHANE"];
            m_MyInkWrite = Text["ID_MSG_MYINK_WRITE"];
            m_MouseWrite = Text["ID_MSG_MOUSE_WRITE"];
            m_Clear = Text["ID_MSG_CLEAR"];

            MsgText.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            MsgText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            MsgText.Text = m_SizeChange;
            MsgText.TextWrapping = System.Windows.TextWrapping.Wrap;
        }

        public void ChangeMsg(object sender, MsgEventArgs e)
        {
            switch(e.aMsg)
            {
                case MsgType.MYINK_WRITE:
                    {
                        MsgText.Text = m_MyInkWrite;
                    }
                    break;
                case MsgType.MOUSE_WRITE:
                    {
                        MsgText.Text = m_MouseWrite;
                    }
                    break;
                case MsgType.CLEAR:
                    {
                        MsgText.Text = m_Clear;
                    }
                    break;
                // Every other message type shows the size-change text, which is also the initial
                // one.
                default:
                    {
                        MsgText.Text = m_SizeChange;
                    }
                    break;
            }
        }
        #endregion

    }
}
