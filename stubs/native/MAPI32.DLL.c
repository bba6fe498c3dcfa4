/* Stand-in for MAPI32.DLL, the mail client behind Simple MAPI's MAPISendMail (called by
 * WelvaDex.MapiInter). It takes the message and writes it as mail<N>.txt (subject,
 * recipients, attachments' names and paths, then the body) into the folder that the
 * environment variable WORLDNOTE_MAIL_OUT names. Without that setting there is no mail
 * client: it answers MAPI_E_FAILURE. A missing attachment answers MAPI_E_ATTACHMENT_NOT_FOUND. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t ulReserved, ulRecipClass; char *lpszName, *lpszAddress; uint32_t ulEIDSize; void *lpEntryID; } MapiRecipDesc;
typedef struct { uint32_t ulReserved, flFlags, nPosition; char *lpszPathName, *lpszFileName; void *lpFileType; } MapiFileDesc;
typedef struct {
    uint32_t ulReserved;
    char *lpszSubject, *lpszNoteText, *lpszMessageType, *lpszDateReceived, *lpszConversationID;
    uint32_t flFlags;
    MapiRecipDesc *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11

/* The program joins paths with '\' (Windows style). */
static char *unix_path(const char *p)
{
    char *s = strdup(p ? p : "");
    for (char *c = s; *c; c++) if (*c == '\\') *c = '/';
    return s;
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *msg, uint32_t flags, uint32_t reserved)
{
    (void)session; (void)uiParam; (void)flags; (void)reserved;
    const char *dir = getenv("WORLDNOTE_MAIL_OUT");
    if (!dir || !*dir || !msg) return MAPI_E_FAILURE;
    for (uint32_t i = 0; i < msg->nFileCount; i++) {
        char *p = unix_path(msg->lpFiles[i].lpszPathName);
        FILE *a = fopen(p, "rb");
        free(p);
        if (!a) return MAPI_E_ATTACHMENT_NOT_FOUND;
        fclose(a);
    }
    char name[4096];
    FILE *f = NULL;
    for (int n = 1; n < 100000 && !f; n++) {
        snprintf(name, sizeof name, "%s/mail%d.txt", dir, n);
        f = fopen(name, "wx");
    }
    if (!f) return MAPI_E_FAILURE;
    static const char *cls[] = { "From", "To", "Cc", "Bcc" };
    fprintf(f, "Subject: %s\n", msg->lpszSubject ? msg->lpszSubject : "");
    for (uint32_t i = 0; i < msg->nRecipCount; i++) {
        MapiRecipDesc *r = &msg->lpRecips[i];
        fprintf(f, "%s: %s", r->ulRecipClass < 4 ? cls[r->ulRecipClass] : "To", r->lpszName ? r->lpszName : "");
        fprintf(f, r->lpszAddress ? " <%s>\n" : "\n", r->lpszAddress);
    }
    for (uint32_t i = 0; i < msg->nFileCount; i++) {
        MapiFileDesc *a = &msg->lpFiles[i];
        fprintf(f, "Attachment: %s (%s)\n", a->lpszFileName ? a->lpszFileName : "", a->lpszPathName);
    }
    fprintf(f, "\n%s", msg->lpszNoteText ? msg->lpszNoteText : "");
    return fclose(f) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
