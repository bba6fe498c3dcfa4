/*
 * Holds the enabled state of each user operation (download, import, export, print, navigation,
 * zoom, recognition and so on) as one boolean flag per operation. Every setter stores its flag and
 * then calls NotifyOpreateChange on the system event object, passing this instance, so listeners
 * receive the whole object and can re-read any flag. Because the store happens before the
 * notification, handlers see the new value. There is no equality check, so assigning an unchanged
 * value still notifies, and setting several flags raises one notification per flag.
 */
namespace WelvaDex
{
    public class WNOperateable
    {
        #region Each Item of Operateable
        /// <summary>
        /// Every flag starts true except this one and m_bItemPasteable.
        /// </summary>
        private bool m_bStartRecog = false; //Is in recognizing
        /// <summary>
        /// Starts false, so it reads false until something sets IsItemPasteable.
        /// </summary>
        private bool m_bItemPasteable = false;
        private bool m_bDownload = true;
        private bool m_bClearDoungle = true;
        private bool m_bImport = true;
        private bool m_bExport = true;
        private bool m_bExportPDF = true;
        private bool m_bExportJPG = true;
        private bool m_bExportWorldNote = true;
        private bool m_bSendMail = true;
        private bool m_bPrint = true;
        private bool m_bCloseAPP = true;
        private bool m_bItemExist = true;
        private bool m_bItemCutable = true;
        private bool m_bSetPrpoty = true;
        private bool m_bSelAll = true;
        private bool m_bRunRecog = true;
        private bool m_bShowRecogHistory = true;
        private bool m_bGoto = true;
        private bool m_bGotoFirst = true;
        private bool m_bGotoLast = true;
        private bool m_bGoPre = true;
        private bool m_bGoNext = true;
        private bool m_bZoom = true;
        private bool m_bZoomWidthFit = true;
        private bool m_bZoomVisibleFit = true;
        private bool m_bZoomIn = true;
        private bool m_bZoomOut = true;
        private bool m_bPenMode = true;
        /// <summary>
        /// Each property follows the same pattern: the getter returns its field as is, and the
        /// setter writes the field, then notifies. Within this class the setters are the only
        /// writers, so every change goes through a notification.
        /// </summary>
        public bool IsClearDoungle
        {
            get
            {
                return m_bClearDoungle;
            }
            set
            {
                m_bClearDoungle = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsDownload
        {
            get
            {
                return m_bDownload;
            }
            set
            {
                m_bDownload = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsImport
        {
            get
            {
                return m_bImport;
            }
            set
            {
                m_bImport = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        /// <summary>
        /// IsExport and the per-format export flags below are separate fields; changing one does
        /// not change the others, so a caller wanting all export paths off must clear each.
        /// </summary>
        public bool IsExport
        {
            get
            {
                return m_bExport;
            }
            set
            {
                m_bExport = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsExportPDF
        {
            get
            {
                return m_bExportPDF;
            }
            set
            {
                m_bExportPDF = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsExportJPG
        {
            get
            {
                return m_bExportJPG;
            }
            set
            {
                m_bExportJPG = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsExportWorldNote
        {
            get
            {
                return m_bExportWorldNote;
            }
            set
            {
                m_bExportWorldNote = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsSendMail
        {
            get
            {
                return m_bSendMail;
            }
            set
            {
                m_bSendMail = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsPrint
        {
            get
            {
                return m_bPrint;
            }
            set
            {
                m_bPrint = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        /// <summary>
        /// Setting this to false only records the flag and notifies; nothing here blocks closing on
        /// its own.
        /// </summary>
        public bool IsCloseAPP
        {
            get
            {
                return m_bCloseAPP;
            }
            set
            {
                m_bCloseAPP = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        public bool IsItemExist
        {
            get
            {
                return m_bItemExist;
            }
            set
            {
                m_bItemExist = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsItemCutable
        {
            get
            {
                return m_bItemCutable;
            }
            set
            {
                m_bItemCutable = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsSetPrpoty
        {
            get
            {
                return m_bSetPrpoty;
            }
            set
            {
                m_bSetPrpoty = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsSelAll
        {
            get
            {
                return m_bSelAll;
            }
            set
            {
                m_bSelAll = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        /// <summary>
        /// Independent of IsStartRecog: this one defaults to true, the other to false, and neither
        /// setter touches the other.
        /// </summary>
        public bool IsRunRecog
        {
            get
            {
                return m_bRunRecog;
            }
            set
            {
                m_bRunRecog = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }

        /// <summary>
        /// Per its field comment this marks recognition in progress; it starts false and listeners
        /// see each start and stop as a separate notification.
        /// </summary>
        public bool IsStartRecog
        {
            get
            {
                return m_bStartRecog;
            }
            set
            {
                m_bStartRecog = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsShowRecogHistory
        {
            get
            {
                return m_bShowRecogHistory;
            }
            set
            {
                m_bShowRecogHistory = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsPenMode
        {
            get
            {
                return m_bPenMode;
            }
            set
            {
                m_bPenMode = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        /// <summary>
        /// The goto flags (IsGoto, first, last, previous, next) are five separate fields, so a
        /// caller disabling navigation must set each one.
        /// </summary>
        public bool IsGoto
        {
            get
            {
                return m_bGoto;
            }
            set
            {
                m_bGoto = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsGotoFirst
        {
            get
            {
                return m_bGotoFirst;
            }
            set
            {
                m_bGotoFirst = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsGotoLast
        {
            get
            {
                return m_bGotoLast;
            }
            set
            {
                m_bGotoLast = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsGoPre
        {
            get
            {
                return m_bGoPre;
            }
            set
            {
                m_bGoPre = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsGoNext
        {
            get
            {
                return m_bGoNext;
            }
            set
            {
                m_bGoNext = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        /// <summary>
        /// IsZoom and the four zoom-mode flags below are separate; clearing IsZoom leaves IsZoomIn,
        /// IsZoomOut and the fit flags as they were.
        /// </summary>
        public bool IsZoom
        {
            get
            {
                return m_bZoom;
            }
            set
            {
                m_bZoom = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsZoomWidthFit
        {
            get
            {
                return m_bZoomWidthFit;
            }
            set
            {
                m_bZoomWidthFit = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsZoomVisibleFit
        {
            get
            {
                return m_bZoomVisibleFit;
            }
            set
            {
                m_bZoomVisibleFit = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsZoomIn
        {
            get
            {
                return m_bZoomIn;
            }
            set
            {
                m_bZoomIn = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        public bool IsZoomOut
        {
            get
            {
                return m_bZoomOut;
            }
            set
            {
                m_bZoomOut = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }
        /// <summary>
        /// Unlike most flags, this one defaults to false.
        /// </summary>
        public bool IsItemPasteable
        {
            get
            {
                return m_bItemPasteable;
            }
            set
            {
                m_bItemPasteable = value;
                WNSystem.GetSystem().GetEvent().NotifyOpreateChange(this);
            }
        }


        #endregion
    }
}
