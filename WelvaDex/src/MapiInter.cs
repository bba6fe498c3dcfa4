using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WNBUtility;

namespace WelvaDex
{
    /// <summary>
    /// Simple MAPI: hands a mail (subject, body, attachments, recipients) to the user's mail
    /// client through MAPISendMail of MAPI32.DLL, which shows it for sending.
    /// </summary>
    public class MapiInter
    {
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;
        private const int SUCCESS_SUCCESS = 0;

        private string m_Subject;
        private string m_Body;
        private List<MailAttachment> m_Attachments;
        private List<MailRecipient> m_Recipients;
        private EnviObj m_EnviObj;

        public MapiInter(string subject, string body, List<MailAttachment> attachments, List<MailRecipient> recipients, EnviObj enviObj)
        {
            m_Subject = subject;
            m_Body = body;
            m_Attachments = attachments;
            m_Recipients = recipients;
            m_EnviObj = enviObj;
        }

        /// <summary>
        /// True when the mail client took the mail.
        /// </summary>
        public bool ShowDialog()
        {
            MapiMessage msg = new MapiMessage();
            msg.Subject = m_Subject;
            msg.NoteText = m_Body;
            List<MapiFileDesc> files = new List<MapiFileDesc>();
            List<MapiRecipDesc> recips = new List<MapiRecipDesc>();
            if (m_Attachments != null)
                foreach (MailAttachment a in m_Attachments)
                    files.Add(a.GetMapiFileDesc());
            if (m_Recipients != null)
                foreach (MailRecipient r in m_Recipients)
                    recips.Add(r.GetMapiRecipDesc());
            msg.Files = ToArray(files);
            msg.FileCount = files.Count;
            msg.Recips = ToArray(recips);
            msg.RecipCount = recips.Count;
            try
            {
                int err = MAPISendMail(IntPtr.Zero, IntPtr.Zero, msg, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                if (err != SUCCESS_SUCCESS)
                    WSLog.WriteLog(m_EnviObj, "WNSystem", LOG_LEVEL.ERROR, "MapiInter.ShowDialog MAPISendMail = " + err);
                return err == SUCCESS_SUCCESS;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "WNSystem", LOG_LEVEL.ERROR, "MapiInter.ShowDialog " + e.Message);
                return false;
            }
            finally
            {
                Free<MapiFileDesc>(msg.Files, files.Count);
                Free<MapiRecipDesc>(msg.Recips, recips.Count);
            }
        }

        // Simple MAPI takes arrays of structures.
        private static IntPtr ToArray<T>(List<T> items)
        {
            if (items.Count == 0)
                return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr p = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], p + i * size, false);
            return p;
        }

        private static void Free<T>(IntPtr p, int count)
        {
            if (p == IntPtr.Zero)
                return;
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
                Marshal.DestroyStructure(p + i * size, typeof(T));
            Marshal.FreeHGlobal(p);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recips;
            public int FileCount;
            public IntPtr Files;
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MapiFileDesc
    {
        public int Reserved;
        public int Flags;
        public int Position;
        public string Path;
        public string Name;
        public IntPtr Type;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MapiRecipDesc
    {
        public int Reserved;
        public int RecipientClass;
        public string Name;
        public string Address;
        public int EntryIDSize;
        public IntPtr EntryID;
    }
}
