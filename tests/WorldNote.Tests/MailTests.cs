using System;
using System.Collections.Generic;
using System.IO;
using WelvaDex;
using Xunit;

namespace WorldNote.Tests
{
    public class MailTests
    {
        // WNSystem.SendMail(note, attachments) hands its mail to MapiInter this way; the MAPI32
        // stand-in writes what the mail client received into WORLDNOTE_MAIL_OUT.
        [Fact]
        public void MailWithTwoAttachmentsReachesTheMailClient()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wn-mail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string page = Path.Combine(dir, "page1.jpg"), note = Path.Combine(dir, "Note 1.wnxf");
            File.WriteAllText(page, "jpg");
            File.WriteAllText(note, "wnxf");
            List<MailAttachment> attachments = new List<MailAttachment> { new MailAttachment(page), new MailAttachment(note) };

            Environment.SetEnvironmentVariable("WORLDNOTE_MAIL_OUT", null);
            Assert.False(new MapiInter("[WorldNote Share]Note 1", "", attachments, new List<MailRecipient>(), null).ShowDialog());

            Environment.SetEnvironmentVariable("WORLDNOTE_MAIL_OUT", dir);
            Assert.True(new MapiInter("[WorldNote Share]Note 1", "", attachments, new List<MailRecipient>(), null).ShowDialog());
            string mail = File.ReadAllText(Path.Combine(dir, "mail1.txt"));
            Assert.Contains("Subject: [WorldNote Share]Note 1", mail);
            Assert.Contains("Attachment: page1.jpg", mail);
            Assert.Contains("Attachment: Note 1.wnxf", mail);
            Directory.Delete(dir, true);
        }
    }
}
