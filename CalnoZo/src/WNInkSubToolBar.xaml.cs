/*
 * Implements the ink toolbar as a WPF user control that turns button clicks, or calls made for
 * those buttons in code, into callbacks for its host. Hosts register handlers for single buttons,
 * a general message handler and a mode-change handler; each click runs the registered delegates
 * directly and passes null event data. The Pen, Mouse Pen, Hand and Clear buttons act as a radio
 * group: the chosen one shows its pressed image, the others get back the normal images saved at
 * construction, and the new RunMode is reported. Enable states can be set one by one, switched off
 * in bulk, or saved and later restored through SetBtnEnable.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WNABaseUI;
using WNBaseObject;

namespace CalnoZo
{
    /// <summary>
    /// 전자다이어리 잉크 편집을 위한 Tool Bar
    /// SDK정의 : WNInkSubToolBar.xaml
    /// </summary>
    public partial class WNInkSubToolBar : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Multicast message callback. Every mode click reuses the single m_MsgEventArgs instance
        /// and overwrites its aMsg first, so handlers should read the message during the call and
        /// not keep the object.
        /// </summary>
        private ChangeMsgHandle m_OnChangeMsgHandle;
        MsgEventArgs m_MsgEventArgs;
        /// <summary>
        /// Last mode chosen by one of the four mode click handlers; it is copied into m_mcArgs
        /// before the mode-change callback runs.
        /// </summary>
        private RunMode m_RunMode;
        public MLG_CALNOZO Text
        {
            get { return m_Mlg; }
        }
        private MLG_CALNOZO m_Mlg = new MLG_CALNOZO();

        private EventHandler OnUndo;
        private EventHandler OnRedo;
        private EventHandler OnPenMode;
        private EventHandler OnMousePenMode;
        private EventHandler OnBig;
        private EventHandler OnSmall;
        private EventHandler OnFit;
        private EventHandler OnClear;
        private EventHandler OnHandMode;
        private EventHandler OnSave;

        public class ModeChaneArgs : EventArgs
        {
            public RunMode RunMode;
        }

        public delegate void ModeChaneEventHandler(Object sender, ModeChaneArgs e);

        /// <summary>
        /// One shared args object for every mode-change call; its RunMode is overwritten on each
        /// click.
        /// </summary>
        ModeChaneArgs m_mcArgs;
        private event ModeChaneEventHandler OnModeChange;

        public WNInkSubToolBar()
        {
            this.InitializeComponent();
            m_mcArgs = new ModeChaneArgs();
            
            m_MsgEventArgs = new MsgEventArgs();
            
            this.SmallBtn.IsEnabled = false;
            this.SaveBtn.IsEnabled = false;
            this.UndoBtn.IsEnabled = false;
            this.RedoBtn.IsEnabled = false;
            // The images are saved before any click can swap them. The click handlers later
            // restore unselected buttons from these values, so reading NormalImage after a click
            // would save a pressed image instead.
            m_HandNormalImage = this.HandBtn.NormalImage;
            m_PenNormalImage = this.PenBtn.NormalImage;
            m_ClearNormalImage = this.ClearBtn.NormalImage;
            m_MousePenNormalImage = this.MousePenBtn.NormalImage;


            btnEnableds = new List<bool>();
        }

        /// <summary>
        /// Resets the buttons to the constructor's defaults and also enables Big, Hand, Clear and
        /// Mouse Pen. Fit, Pen and the button images are left as they are. Clearing the snapshot
        /// means a later SetBtnEnable(true) restores nothing from before the reset.
        /// </summary>
        public void ReInit()
        {
            this.SmallBtn.IsEnabled = false;
            this.SaveBtn.IsEnabled = false;
            this.UndoBtn.IsEnabled = false;
            this.RedoBtn.IsEnabled = false;

            this.BigBtn.IsEnabled = true;
            this.HandBtn.IsEnabled = true;
            this.ClearBtn.IsEnabled = true;
            this.MousePenBtn.IsEnabled = true;

            if (btnEnableds == null)
                btnEnableds = new List<bool>();
            else btnEnableds.Clear();
        }

        /// <summary>
        /// Passing false removes a handler by delegate equality, so the caller must pass the same
        /// method and target it added; removing one that was never added changes nothing.
        /// </summary>
        public void AddChangeMsgHandle(Boolean bAdd, ChangeMsgHandle ChangeMsg)
        {
            if (bAdd)
            {
                m_OnChangeMsgHandle += new ChangeMsgHandle(ChangeMsg);
            }
            else m_OnChangeMsgHandle -= ChangeMsg;
        }

        public void AddModeChangeEventHandler(Boolean bAdd, ModeChaneEventHandler ModeChane)
        {
            if (bAdd)
            {
                OnModeChange += new ModeChaneEventHandler(ModeChane);
            }
            else OnModeChange -= ModeChane;
        }

        /// <summary>
        /// Adds or removes all ten button callbacks together. Removal needs the same delegates that
        /// were added.
        /// </summary>
        public void AddAllBtnEventHandler(Boolean bAdd, 
            EventHandler Undo,
            EventHandler Redo,
            EventHandler PenMode,
            EventHandler MousePenMode,
            EventHandler Big,
            EventHandler Small,
            EventHandler Fit,
            EventHandler Clear,
            EventHandler HandMode,
            EventHandler Save 
            )
        {
            if (bAdd)
            {
                OnUndo += new EventHandler(Undo);
                OnRedo += new EventHandler(Redo);
                OnPenMode += new EventHandler(PenMode);
                OnBig += new EventHandler(Big);
                OnSmall += new EventHandler(Small);
               OnFit += new EventHandler(Fit);
                OnClear += new EventHandler(Clear);
                OnHandMode += new EventHandler(HandMode);
                OnSave += new EventHandler(Save);
                OnMousePenMode += new EventHandler(MousePenMode);
            }
            else 
            {
                OnUndo -= Undo;
                OnRedo -= Redo;
                OnPenMode -= PenMode;
                OnBig -= Big;
                OnSmall -=Small;
                OnFit -= Fit;
                OnClear -= Clear;
                OnHandMode -= HandMode;
                OnSave -= Save;
                OnMousePenMode -= MousePenMode;
            }
        }

        private void UndoBtn_Click(object sender, RoutedEventArgs e)
        {
            // Handlers get null as their EventArgs, so they must not use e.
            if (OnUndo != null) OnUndo(this, null);
        }

        private void RedoBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnRedo != null) OnRedo(this, null);
        }

        private void PenBtn_Click(object sender, RoutedEventArgs e)
        {
            // Highlights Pen by using its pressed image as the normal image, and restores the
            // other three from the saved values.
            this.HandBtn.NormalImage = m_HandNormalImage;
            this.PenBtn.NormalImage = this.PenBtn.PressedImage;
            this.ClearBtn.NormalImage = m_ClearNormalImage;
            this.MousePenBtn.NormalImage = m_MousePenNormalImage;

            m_RunMode = RunMode.PEN;
            // Order: the MYINK_WRITE message goes out first, then the mode change, and OnPenMode
            // runs last.
            if (m_OnChangeMsgHandle != null)
            {
                m_MsgEventArgs.aMsg = MsgType.MYINK_WRITE;
                m_OnChangeMsgHandle(this, m_MsgEventArgs);
            }

            if (OnModeChange != null)
            {
                m_mcArgs.RunMode = m_RunMode;
                OnModeChange(this, m_mcArgs);
            }
            if (this.OnPenMode != null) OnPenMode(this, null);
        }

        private void BigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnBig != null) OnBig(this, null);
        }

        private void SmallBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnSmall != null) OnSmall(this, null);
        }

        private void FitBtn_Click(object sender, RoutedEventArgs e)
        {
            // Fit resets the zoom buttons before the host is told, leaving Small disabled and Big
            // enabled whatever they were before.
            this.SmallBtn.IsEnabled = false;
            this.BigBtn.IsEnabled = true;
            if (OnFit != null) OnFit(this, null);
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            this.HandBtn.NormalImage = m_HandNormalImage;
            this.PenBtn.NormalImage = m_PenNormalImage;
            this.ClearBtn.NormalImage = this.ClearBtn.PressedImage;
            this.MousePenBtn.NormalImage = m_MousePenNormalImage;

            // Unlike the pen path, OnClear runs before the mode-change callback, so a Clear
            // handler sees the mode listeners not yet updated.
            m_RunMode = RunMode.CLEAR;
            if (m_OnChangeMsgHandle != null)
            {
                m_MsgEventArgs.aMsg = MsgType.CLEAR;
                m_OnChangeMsgHandle(this, m_MsgEventArgs);
            }

            if (OnClear != null) OnClear(this, null);

            if (OnModeChange != null)
            {
                m_mcArgs.RunMode = m_RunMode;
                OnModeChange(this, m_mcArgs);
            }
        }

        private void HandBtn_Click(object sender, RoutedEventArgs e)
        {
            this.HandBtn.NormalImage = this.HandBtn.PressedImage;
            this.PenBtn.NormalImage = m_PenNormalImage;
            this.ClearBtn.NormalImage = m_ClearNormalImage;
            this.MousePenBtn.NormalImage = m_MousePenNormalImage;

            m_RunMode = RunMode.HAND;
            if (m_OnChangeMsgHandle != null)
            {
                // The Hand mode sends SIZE_CHANGE as its message, not a message named after the
                // hand mode.
                m_MsgEventArgs.aMsg = MsgType.SIZE_CHANGE;
                m_OnChangeMsgHandle(this, m_MsgEventArgs);
            }
            if (OnHandMode != null) OnHandMode(this, null);
            if (OnModeChange != null)
            {
                m_mcArgs.RunMode = m_RunMode;
                OnModeChange(this, m_mcArgs);
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnSave != null) OnSave(this, null);
        }


        private void MousePenBtn_Click(object sender, RoutedEventArgs e)
        {
            this.HandBtn.NormalImage = m_HandNormalImage;
            this.PenBtn.NormalImage = m_PenNormalImage;
            this.ClearBtn.NormalImage = m_ClearNormalImage;
            this.MousePenBtn.NormalImage = this.MousePenBtn.PressedImage;

            m_RunMode = RunMode.MOUSEPEN;
            if (m_OnChangeMsgHandle != null)
            {
                m_MsgEventArgs.aMsg = MsgType.MOUSE_WRITE;
                m_OnChangeMsgHandle(this, m_MsgEventArgs);
            }
            if (OnMousePenMode != null)
            {
                m_mcArgs.RunMode = m_RunMode;
                OnMousePenMode(this, null);
            }

            if (OnModeChange != null)
            {
                m_mcArgs.RunMode = m_RunMode;
                OnModeChange(this, m_mcArgs);
            }
        }

        /// <summary>
        /// Runs a click in code for six of the buttons; names not listed here (Undo, Redo, Fit,
        /// Save) do nothing. The handler is called directly, so a disabled button still acts.
        /// </summary>
        public void RunBtnClick(Object sender, RunBtnEventArgs e)
        {
            switch (e.Name)
            {
                case BtnName.SMALL: SmallBtn_Click(this, null); break;
                case BtnName.BIG: BigBtn_Click(this, null); break;
                case BtnName.PEN: PenBtn_Click(this, null); break;
                case BtnName.MOUSEPEN: MousePenBtn_Click(this, null); break;

                case BtnName.CLEAR: ClearBtn_Click(this, null); break;
                case BtnName.HAND: HandBtn_Click(this, null); break;
            }
        }

        /// <summary>
        /// Sets one button's enabled state; a name without a case is ignored.
        /// </summary>
        public void EnableBtn(BtnName bName, Boolean bEnabled)
        {
            switch (bName)
            {
                case BtnName.BIG: this.BigBtn.IsEnabled = bEnabled; break;
                case BtnName.CLEAR: this.ClearBtn.IsEnabled = bEnabled; break;
                case BtnName.FIT: this.FitBtn.IsEnabled = bEnabled; break;
                case BtnName.HAND: this.HandBtn.IsEnabled = bEnabled; break;
                case BtnName.PEN: this.PenBtn.IsEnabled = bEnabled; break;
                case BtnName.REDO: this.RedoBtn.IsEnabled = bEnabled; break;
                case BtnName.SAVE: this.SaveBtn.IsEnabled = bEnabled; break;
                case BtnName.SMALL: this.SmallBtn.IsEnabled = bEnabled; break;
                case BtnName.UNDO: this.UndoBtn.IsEnabled = bEnabled; break;
                case BtnName.MOUSEPEN: this.MousePenBtn.IsEnabled = bEnabled; break;
            }
        }

        /// <summary>
        /// Unknown modes fall through to the pen mode with PEN. For example, a value outside the
        /// four cases runs PenBtn_Click and reports RunMode.PEN.
        /// </summary>
        public void GoToMode(RunMode aMode)
        {
            switch(aMode)
            {
                case RunMode.PEN:
                default:
                    PenBtn_Click(this, null);
                    break;
                case RunMode.HAND:
                    HandBtn_Click(this, null);
                    break;
                case RunMode.CLEAR:
                    ClearBtn_Click(this, null);
                    break;
                case RunMode.MOUSEPEN:
                    MousePenBtn_Click(this, null);
                    break;
            }
        }
        /// <summary>
        /// 툴바에 필요한 부분을 Disable하는 API :: 사용자에의한 변경을 막음
        /// </summary>
        public void DiableAllBtn(Boolean bEnable)
        {
            // With true, only Big, Fit and the four mode buttons are turned on; Small, Undo, Redo
            // and Save are only ever turned off here, so enabling leaves them as they were.
            this.BigBtn.IsEnabled = bEnable;
            this.FitBtn.IsEnabled = bEnable;
            if (!bEnable)
            {
                this.SmallBtn.IsEnabled = bEnable;
                this.UndoBtn.IsEnabled = bEnable;
                this.RedoBtn.IsEnabled = bEnable;
                this.SaveBtn.IsEnabled = bEnable;
            }
            this.HandBtn.IsEnabled = bEnable;
            this.ClearBtn.IsEnabled = bEnable;
            this.MousePenBtn.IsEnabled = bEnable;
            this.PenBtn.IsEnabled = bEnable;
        }

        /// <summary>
        /// Image values saved in the constructor and used to undo the pressed look of a button that
        /// is no longer selected.
        /// </summary>
        private string m_PenNormalImage;
        private string m_MousePenNormalImage;
        private string m_ClearNormalImage;
        private string m_HandNormalImage;

        /// <summary>
        /// Snapshot in fixed order: Big, Small, Fit, Undo, Redo, Save, Hand, Clear, Mouse Pen, at
        /// indexes 0 to 8. An empty list means no snapshot is waiting.
        /// </summary>
        private List<Boolean> btnEnableds;

        /// <summary>
        /// Only the entries 3 to 8 are restored, so Big, Small and Fit are saved but never changed
        /// here, and Pen is neither saved nor changed. Example: Undo enabled and Redo disabled give
        /// index 3 true and 4 false; after SetBtnEnable(false) both are off, and SetBtnEnable(true)
        /// turns Undo back on, keeps Redo off, and empties the list.
        /// </summary>
        public void SetBtnEnable(Boolean bEnable)
        {
            if (bEnable == false)
            {
                // A snapshot is taken only when the list is empty, so repeated disables keep the
                // first one.
                if (this.btnEnableds.Count == 0)
                {
                    this.btnEnableds.Add(BigBtn.IsEnabled);
                    this.btnEnableds.Add(SmallBtn.IsEnabled);
                    this.btnEnableds.Add(FitBtn.IsEnabled);
                    this.btnEnableds.Add(UndoBtn.IsEnabled);
                    this.btnEnableds.Add(RedoBtn.IsEnabled);
                    this.btnEnableds.Add(SaveBtn.IsEnabled);
                    this.btnEnableds.Add(HandBtn.IsEnabled);
                    this.btnEnableds.Add(ClearBtn.IsEnabled);
                    this.btnEnableds.Add(MousePenBtn.IsEnabled);
                }

                // Big, Small, Fit and Pen stay usable while the other six are switched off.
                this.UndoBtn.IsEnabled = bEnable;
                this.RedoBtn.IsEnabled = bEnable;
                this.SaveBtn.IsEnabled = bEnable;
                this.HandBtn.IsEnabled = bEnable;
                this.ClearBtn.IsEnabled = bEnable;
                this.MousePenBtn.IsEnabled = bEnable;
            }
            else
            {
                // A restore only happens when exactly one snapshot of nine values was taken. A
                // second disable without an enable in between keeps the first snapshot, so the
                // next enable restores the states from before the first disable.
                if (btnEnableds.Count == 9)
                {
                    // The indexes must match the order used when the snapshot was added; changing
                    // one order without the other would restore states to the wrong buttons.
                    this.UndoBtn.IsEnabled = btnEnableds[3];
                    this.RedoBtn.IsEnabled = btnEnableds[4];
                    this.SaveBtn.IsEnabled = btnEnableds[5];
                    this.HandBtn.IsEnabled = btnEnableds[6];
                    this.ClearBtn.IsEnabled = btnEnableds[7];
                    this.MousePenBtn.IsEnabled = btnEnableds[8];
                    btnEnableds.Clear();
                }
            }
        }
    }
}
